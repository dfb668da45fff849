/*
 * These tests cover the pages that act on returned, flagged, replaced, recalled and recycled
 * things, run from two warehouses. The Things helper filters the store by variant and leaves out
 * removed things, so each check sees only live things. The transit tests go from the list of
 * source warehouses into one warehouse's page. They assert that each page shows only that
 * warehouse's things and that receiving them changes their zone or state.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Returns reshelving, flagged shelves, vendor replacements, recall and recycle transit and
    /// the recycle zone.
    /// </summary>
    public class ReturnsZoneTests
    {
        /// <summary>
        /// The result is a list of the store's own Thing objects, which are a reference type
        /// because other tests assign their members inside foreach.
        /// </summary>
        private static System.Collections.Generic.List<EggBackend.Thing> Things(AppSession session, int productVariantId) =>
            session.Backend.Store.Things.Where(t => t.ProductVariantId == productVariantId && !t.Removed).ToList();

        [Fact]
        public void ReturnsReshelving_ShelvesReturnsAndRaisesThePickedCount()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Returns Reshelving");
            // Carriage returns are stripped so the newline-separated figures match whatever line
            // ending the screen uses.
            Assert.Contains("40\n100\n0.00", session.Screen.Replace("\r", ""));
            session.Row("Potato Chips 50g");
            session.Row("B-01");
            session.Tap("Report");

            Assert.DoesNotContain("Potato Chips 50g", session.Screen);
            // The first figure rises from 40 to 43. That matches the three variant-105 things the
            // assertion below expects held on B-01.
            Assert.Contains("43\n100\n0.00", session.Screen.Replace("\r", ""));
            Assert.Equal(3, Things(session, 105).Count(t => t.WarehouseId == 1 && t.State == ThingState.HeldInShelf && t.Location == "B-01"));
        }

        [Fact]
        public void ReviewShelvesAndVendorReplacement_ActOnTheirRows()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Review Shelves");
            session.Row("Soybean Oil 1L");
            session.Type("", "1");
            session.Tap("Report");
            session.Do("back");
            Assert.Contains("Soybean Oil 1L | 1", session.Screen);
            // Entering 1 leaves the row showing 1 and exactly one variant-102 thing held at A-02.
            Assert.Single(Things(session, 102), t => t.Location == "A-02" && t.State == ThingState.HeldInShelf);

            session.Do("back");
            // The thing objects are captured before the report, so the assertion after it sees the
            // states the report changed on those same objects.
            var replacements = Things(session, 104).Where(t => t.State == ThingState.InVendorReplacementZone).ToList();
            session.Row("Receive Vendor Replacement");
            session.Row("Fresh Milk 1L");
            session.Tap("Report");
            // Each replacement that was in the vendor replacement zone must now be held on shelf
            // P-01.
            Assert.All(replacements, t => Assert.Equal((ThingState.HeldInShelf, "P-01"), (t.State, t.Location)));
        }

        [Fact]
        public void RecallAndRecycleTransit_ShowEachWarehousesOwnThingsAndReceiveThem()
        {
            using var session = AppSession.At("Kawran Bazar Sourcing");
            session.Row("Recall Transit");
            // The source warehouses are listed with their index, Mirpur first at (0).
            Assert.Contains("(0) Mirpur Warehouse", session.Screen);
            session.Row("Mirpur Warehouse");
            Assert.Contains("==== Recall Transit Mirpur Warehouse ====", session.Screen);
            Assert.Contains("Soybean Oil 1L", session.Screen);
            // Rice is absent from Mirpur's recall page, so a page shows only the things that
            // warehouse sent.
            Assert.DoesNotContain("Miniket Rice 5kg", session.Screen);

            session.Do("back");
            session.Row("Tejgaon Warehouse");
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");
            // Receiving puts two variant-101 things in the Recall Zone of warehouse 3.
            Assert.Equal(2, Things(session, 101).Count(t => t.WarehouseId == 3 && t.Location == "Recall Zone"));

            session.Do("back");
            session.Do("back");
            session.Row("Recycle Transit");
            session.Row("Mirpur Warehouse");
            Assert.Contains("Miniket Rice 5kg", session.Screen);
            Assert.DoesNotContain("Potato Chips 50g", session.Screen);
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");
            // When the last row is received, the page shows the empty text and a Refresh Page
            // button.
            Assert.Contains("No items here.", session.Screen);
            Assert.Contains("button \"Refresh Page\"", session.Screen);
            // Two variant-105 things remain in recycle transit.
            Assert.Equal(2, Things(session, 105).Count(t => t.State == ThingState.InRecycleTransit));
        }

        [Fact]
        public void RecycleZone_RecyclesARowsThings()
        {
            using var session = AppSession.At("Kawran Bazar Sourcing");
            session.Row("Recycle Zone");
            Assert.Contains("Golden Harvest", session.Screen);
            session.Row("Frozen Paratha 20pcs");
            session.Tap("Report");

            // After recycling, no live variant-103 thing may remain in warehouse 3.
            Assert.DoesNotContain(Things(session, 103), t => t.WarehouseId == 3);
        }
    }
}
