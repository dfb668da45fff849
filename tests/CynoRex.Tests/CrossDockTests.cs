/*
 * Drives the cross dock screens through AppSession at the seeded sourcing warehouse. Rows are
 * chosen by their visible label, and each test checks both the screen text and the backend Store
 * afterwards. The Store's things are matched by CrossDockEntityId: 8001 for dispatch, and 8101 and
 * 8201 for the two receive tabs.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Cross dock dispatch and receive at the seed's Kawran Bazar Sourcing warehouse.
    /// </summary>
    public class CrossDockTests
    {
        [Fact]
        public void Dispatch_SendsAVendorOrdersItemsOn_AndTheVendorLeavesTheList()
        {
            using var session = AppSession.At("Kawran Bazar Sourcing");
            session.Row("Cross Dock Dispatch");
            session.Row("ACI Foods | 1");
            session.Row("Vendor Order #8001");
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");
            // The two backs return to the vendor list, where the dispatched vendor must be gone
            // while another vendor's row remains.
            session.Do("back");
            session.Do("back");

            Assert.DoesNotContain("ACI Foods", session.Screen);
            Assert.Contains("Teer | 1", session.Screen);
            // The ?? 0 turns a missing source warehouse into 0, so it fails the comparison. Each
            // dispatched thing must be in transit, in warehouse 1, from warehouse 3.
            Assert.All(session.Backend.Store.Things.Where(t => t.CrossDockEntityId == 8001),
                t => Assert.Equal((ThingState.CrossDockedInTransit, 1, 3), (t.State, t.WarehouseId, t.SourceWarehouseId ?? 0)));
        }

        [Fact]
        public void Receive_TakesInRebalanceAndReturnItemsFromEachWarehouse()
        {
            using var session = AppSession.At("Kawran Bazar Sourcing");
            session.Row("Cross Dock Receive");
            // The second tab is opened only after going back from the first report, and each
            // report's result is checked before moving on.
            session.Do("tab 1");
            session.Row("Tejgaon Warehouse");
            session.Row("Potato Chips 50g");
            session.Tap("Report");
            Assert.All(session.Backend.Store.Things.Where(t => t.CrossDockEntityId == 8101),
                t => Assert.Equal((ThingState.HeldInShelf, 3), (t.State, t.WarehouseId)));

            session.Do("back");
            session.Do("tab 2");
            session.Row("Mirpur Warehouse");
            session.Row("Fresh Milk 1L");
            session.Tap("Report");
            Assert.Equal(ThingState.HeldInShelf, session.Backend.Store.Things.Single(t => t.CrossDockEntityId == 8201).State);
        }

        [Fact]
        public void ASearchWithNoMatch_ShowsNoItems()
        {
            using var session = AppSession.At("Kawran Bazar Sourcing");
            session.Row("Cross Dock Dispatch");
            // The search is typed and then tapped as two raw commands, both addressed by the
            // number that Number("search") resolves.
            session.Do($"type {session.Number("search")} Unilever");
            session.Do($"tap {session.Number("search")}");

            Assert.Contains("No items here.", session.Screen);
            Assert.DoesNotContain("ACI Foods", session.Screen);
        }
    }
}
