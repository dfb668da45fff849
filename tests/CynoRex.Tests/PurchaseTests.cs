/*
 * Each test drives the app through an AppSession placed at one warehouse and then checks two
 * things: the screen text it renders and the things held in the backend's store. The tests cover
 * market purchase by category, merge purchase by shipment, and the purchase residue reached from
 * the merge page. Some tests edit store things directly and then pull the list. That shows the
 * page reloads from the server instead of keeping what it last showed.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Market purchase by category, the purchase residue, and merging purchases into shipments.
    /// </summary>
    public class PurchaseTests
    {
        [Fact]
        public void MarketPurchase_BuysAProductOntoAPurchaseShelf_AndTheCategoryCountsFollow()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Market Purchase");
            // The row label carries the category's need count. It is 2 here, and after one
            // purchase it must read 1.
            session.Row("Need To Purchase | 2");
            session.Row("Fresh Milk 1L");
            // The product page shows the market price before anything is bought, so the text is
            // checked before the shelf is picked.
            Assert.Contains("Estimated Market Price: 90.25", session.Screen);
            // Index 1 of the "Choose Shelf" control is picked; the store check below expects that
            // shelf to be MP-01.
            session.Do($"pick {session.Number("Choose Shelf")} 1");
            session.Tap("Report");
            session.Do("back");

            // Going back shows the counts worked out from the data after the report. Need To
            // Purchase goes from 2 to 1 and Purchased reaches 2, each row prefixed by its index in
            // parentheses.
            Assert.Contains("(0) Need To Purchase | 1", session.Screen);
            Assert.Contains("(1) Purchased | 2", session.Screen);
            // Each bought thing of variant 104 on shipment 5006 must now be held on the purchase
            // shelf, compared as one state-and-location pair.
            Assert.All(session.Backend.Store.Things.Where(t => t.ProductVariantId == 104 && t.ShipmentId == 5006),
                t => Assert.Equal((ThingState.HeldInPurchaseShelfForLocal, "MP-01"), (t.State, t.Location)));
        }

        [Fact]
        public void MarketPurchase_RefusesACountAboveTheNeedAndAMissingShelf()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Market Purchase");
            session.Row("Need To Purchase");
            session.Row("Soybean Oil 1L");
            // Three is more than the need of 2, so the range alert names 1 and 2 as the bounds.
            session.Type("", "3");
            session.Tap("Report");
            Assert.Contains("<<alert>> Invalid Number Entered: Enter a number between 1 and 2.", session.Screen);
            session.Answer("ok");

            session.Type("", "2");
            // Index 0 of the shelf chooser is the choice that leads to the no-shelf alert asserted
            // below.
            session.Do($"pick {session.Number("Choose Shelf")} 0");
            session.Tap("Report");
            Assert.Contains("<<alert>> No Shelf Selected: You must pick a market purchase shelf", session.Screen);
            // Each matching thing still has Version 1, which shows that neither refused report
            // changed anything on the server.
            Assert.All(session.Backend.Store.Things.Where(t => t.ProductVariantId == 102 && t.State == ThingState.NeedToPurchase),
                t => Assert.Equal(1, t.Version));
        }

        [Fact]
        public void MarketPurchase_APullOnACategoryShowsItsTasksAnew()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Market Purchase");
            session.Row("Need To Purchase");
            // Marking the things removed straight in the store is a server-side change the page
            // hasn't seen yet.
            foreach (var thing in session.Backend.Store.Things.Where(t => t.ProductVariantId == 102 && t.State == ThingState.NeedToPurchase))
                thing.Removed = true;
            // The pull must drop Soybean Oil, keep Fresh Milk, and leave no "(refreshing)" marker
            // behind once it finishes.
            session.Do($"pull {session.Number("list")}");

            Assert.DoesNotContain("Soybean Oil 1L", session.Screen);
            Assert.Contains("Fresh Milk 1L", session.Screen);
            Assert.DoesNotContain("(refreshing)", session.Screen);
        }

        [Fact]
        public void MergePurchase_APullShowsTheShipmentsAnew()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Merge Purchase");
            Assert.Contains("#5005", session.Screen);
            // Every thing of shipment 5005 is removed on the server, so the pull must drop that
            // shipment's row.
            foreach (var thing in session.Backend.Store.Things.Where(t => t.ShipmentId == 5005))
                thing.Removed = true;
            session.Do($"pull {session.Number("list")}");

            Assert.DoesNotContain("#5005", session.Screen);
            Assert.DoesNotContain("(refreshing)", session.Screen);
        }

        [Fact]
        public void MergePurchase_MergesAShipmentsPurchases_AndTheResidueCountMatchesTheServer()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Merge Purchase");
            // The toolbar's residue label shows the server's residue count, 1 in this seed.
            Assert.Contains("Residue (1)", session.Screen);
            session.Row("#5005");
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");

            Assert.Contains("(toast: All Tasks Completed.)", session.Screen);
            Assert.DoesNotContain("#5005", session.Screen);
            // Reporting the one product finishes the shipment. The toast appears, the row leaves,
            // and every thing of 5005 must be InBasket.
            Assert.All(session.Backend.Store.Things.Where(t => t.ShipmentId == 5005), t => Assert.Equal(ThingState.InBasket, t.State));
        }

        [Fact]
        public void PurchaseResidue_PutsARowsThingsOnAShelf()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Merge Purchase");
            // The residue page is opened from the toolbar entry whose label carries the count.
            session.Tool("Residue (1)");
            Assert.Contains("==== Market Purchase Residue ====", session.Screen);
            session.Row("Potato Chips 50g");
            session.Tap("Report");

            // Assert.All with Assert.Fail works as a "none may match" check: any variant-105 thing
            // still at MP-02 fails the test and names its id.
            Assert.All(session.Backend.Store.Things.Where(t => t.ProductVariantId == 105 && t.Location == "MP-02"),
                t => Assert.Fail($"still on the purchase shelf: {t.ThingId}"));
            // Exactly two variant-105 things must end held on shelf B-01 in warehouse 1.
            Assert.Equal(2, session.Backend.Store.Things.Count(t => t.ProductVariantId == 105 && t.WarehouseId == 1 && t.Location == "B-01"
                                                                   && t.State == ThingState.HeldInShelf));
        }
    }
}
