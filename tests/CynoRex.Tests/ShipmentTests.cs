/*
 * These tests log in as the single-warehouse user and then work the shipment pages from that home
 * menu: order picking, 15-minute picking and ops, and basket cleanup. Each test asserts on what
 * the page shows and on things, shipments and users in the backend store. They cover partial
 * counts, refused counts, a version changed on the server, and the lock taken on opening a
 * shipment.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Order picking, 15-minute picking and ops, and basket cleanup, from the home menu of the
    /// seed's Tejgaon Warehouse.
    /// </summary>
    public class ShipmentTests
    {
        /// <summary>
        /// This user goes straight to the Tejgaon home menu. The caller owns the returned session
        /// and disposes it.
        /// </summary>
        private static AppSession AtTejgaon()
        {
            var session = new AppSession();
            session.LogIn("single@egg.test");
            return session;
        }

        [Fact]
        public void OrderPicking_PicksAShipmentUntilItLeavesTheList()
        {
            using var session = AtTejgaon();
            session.Row("Order Picking");
            session.Row("#5001");
            session.Row("Miniket Rice 5kg");
            // Typing 2 of the 3 rice things leaves the entry at 1, and the second report takes
            // that last one.
            session.Type("", "2");
            session.Tap("Report");
            Assert.Contains("entry \"\": 1", session.Screen);
            session.Tap("Report");
            session.Row("Fresh Milk 1L");
            session.Tap("Report");

            Assert.Contains("(toast: All Tasks Completed.)", session.Screen);
            Assert.DoesNotContain("#5001", session.Screen);
            Assert.All(session.Backend.Store.Things.Where(t => t.ShipmentId == 5001), t => Assert.Equal(ThingState.InBasket, t.State));
            Assert.Equal(5, session.App.State.PickedThingsCount);
        }

        [Fact]
        public void OrderPicking_RefusesACountAboveTheThingsThereAndSendsNothing()
        {
            using var session = AtTejgaon();
            session.Row("Order Picking");
            session.Row("#5001");
            session.Row("Miniket Rice 5kg");
            // Four is more than the three things there, so the alert names 1 and 3 as the bounds.
            session.Type("", "4");
            session.Tap("Report");

            Assert.Contains("<<alert>> Invalid Number Entered: Enter a number between 1 and 3.", session.Screen);
            // Each thing still has Version 1, so nothing was sent.
            Assert.All(session.Backend.Store.Things.Where(t => t.ShipmentId == 5001), t => Assert.Equal(1, t.Version));
        }

        [Fact]
        public void OrderPicking_AThingChangedOnTheServerIsRefusedWithAToast()
        {
            using var session = AtTejgaon();
            session.Row("Order Picking");
            session.Row("#5001");
            session.Row("Miniket Rice 5kg");
            // Raising one thing's Version on the server makes the page's copy out of date.
            session.Backend.Store.Things.First(t => t.ShipmentId == 5001).Version++;
            session.Tap("Report");

            Assert.Contains("(toast: Error! Exit The Page And Try Again)", session.Screen);
            Assert.Equal(0, session.Backend.Store.Users.Single(u => u.Id == 3).Performance.PickedThingsCount);
        }

        [Fact]
        public void FifteenMinPicking_ListsOnlyFifteenMinuteShipmentsWithTheirCountdown()
        {
            using var session = AtTejgaon();
            session.Row("15 Min Picking");

            Assert.Contains("#5002", session.Screen);
            Assert.DoesNotContain("#5001", session.Screen);
            // The countdown is minutes and seconds, and the optional minus lets it go negative.
            Assert.Matches(@"#5002 \| 02 \| \(2 items\) \| -?\d+:\d\d \|", session.Screen);
        }

        [Fact]
        public void CleanUpBasket_ShelvesTheBanishedThingsUntilTheListEmpties()
        {
            using var session = AtTejgaon();
            session.Row("Clean Up Basket");
            session.Row("#5004");
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");
            session.Row("Frozen Paratha 20pcs");
            session.Tap("Report");

            Assert.DoesNotContain("#5004", session.Screen);
            // Things 1010 to 1012 must be back on a shelf with no shipment. The cast makes the
            // tuple's second type int?, to match ShipmentId.
            Assert.All(session.Backend.Store.Things.Where(t => t.ThingId is >= 1010 and <= 1012),
                t => Assert.Equal((ThingState.HeldInShelf, (int?) null), (t.State, t.ShipmentId)));
        }

        [Fact]
        public void FifteenMinOps_MarkReadyTakesAPreparedShipmentOffTheList()
        {
            using var session = AtTejgaon();
            session.Row("15 Min Ops");
            session.Row("#5003");
            Assert.Contains("Mark Ready", session.Screen);
            session.Tap("Report");

            Assert.Contains("==== 15 Min Ops ====", session.Screen);
            Assert.DoesNotContain("#5003", session.Screen);
            // The report returns to the 15 Min Ops list without 5003, and the shipment is marked
            // ready in the store.
            Assert.True(session.Backend.Store.Shipments.Single(s => s.ShipmentId == 5003).IsReady);
        }

        [Fact]
        public void LeavingAShipmentHalfDone_UnlocksItOnTheServer()
        {
            using var session = AtTejgaon();
            session.Row("Order Picking");
            session.Row("#5001");
            // Opening a shipment locks it on the server for the user, and leaving it clears the
            // lock.
            Assert.Equal(3, session.Backend.Store.Shipments.Single(s => s.ShipmentId == 5001).LockedByUserId);

            session.Do("back");

            Assert.Null(session.Backend.Store.Shipments.Single(s => s.ShipmentId == 5001).LockedByUserId);
            // After unlocking, the row reads Not Assigned.
            Assert.Contains("#5001 | 01 | (5 items) | Not Assigned", session.Screen);
        }
    }
}
