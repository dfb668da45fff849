/*
 * Drives the product tiles at several seeded warehouses and checks the Store's things afterwards,
 * mostly by counting states and shelf locations. Some tests change the Store between steps, such
 * as a thing's state or the freezer shelves, to reach the app's reload and no-shelf paths. Tests
 * that need a second warehouse reach it through the Metropolitan Area tool within the same
 * session. One test checks locking by the user id stored on things.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// The product tiles: import shelving, sorting, product shelving (also in a Pot warehouse),
    /// frozen perishable shelving, the zones of things left over, and a list long enough to page.
    /// </summary>
    public class ProductOpsTests
    {
        /// <summary>
        /// Removed things are left out, so a thing that a report removed no longer counts toward
        /// any total.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<EggBackend.Thing> Things(AppSession session, int productVariantId, int warehouseId) =>
            session.Backend.Store.Things.Where(t => t.ProductVariantId == productVariantId && t.WarehouseId == warehouseId && !t.Removed);

        [Fact]
        public void ImportShelving_ShelvesWhatFitsAndSendsTheRestToTheOverflowZone()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Import Shelving");
            session.Row("Fresh Milk 1L");
            session.Row("P-01");
            session.Tap("Report");
            // After the shelf report, the remaining milk stays listed. Its row's Import Overflow
            // Zone option then sends it to overflow in a second report.
            session.Row("Import Overflow Zone");
            session.Tap("Report");
            session.Do("back");

            Assert.DoesNotContain("Fresh Milk 1L", session.Screen);
            // ShipmentId == null drops milk that belongs to a shipment. Of the rest, 6 land on
            // P-01 and 2 in the overflow zone, and going back shows the product has left the list.
            var milk = Things(session, 104, 1).Where(t => t.ShipmentId == null).ToList();
            Assert.Equal(6, milk.Count(t => t.State == ThingState.HeldInShelf && t.Location == "P-01"));
            Assert.Equal(2, milk.Count(t => t.State == ThingState.HeldInImportOverflowZone));
        }

        [Fact]
        public void Sorting_SendsThingsToTheirWarehouses_OnlyWithEverySwitchOn()
        {
            using var session = AppSession.At("Kawran Bazar Sourcing");
            session.Row("Sorting");
            session.Row("Miniket Rice 5kg");
            session.Do($"toggle {session.Number("switch off")}");
            // With only one switch on, Report renders as disabled. It becomes tappable once the
            // second switch is on too.
            Assert.Contains("button \"Report\" (disabled)", session.Screen);

            session.Do($"toggle {session.Number("switch off")}");
            session.Tap("Report");

            Assert.Contains("(toast: Reported)", session.Screen);
            // The sort splits 3 things to warehouse 1 and 2 to warehouse 2, all ready for shelving
            // in the transfer zone.
            Assert.Equal(3, Things(session, 101, 1).Count(t => t.State == ThingState.InTransferZoneReadyForShelving));
            Assert.Equal(2, Things(session, 101, 2).Count(t => t.State == ThingState.InTransferZoneReadyForShelving));
        }

        [Fact]
        public void Sorting_ThingsGoneFromTheIncomingZoneReloadTheSplit()
        {
            using var session = AppSession.At("Kawran Bazar Sourcing");
            session.Row("Sorting");
            session.Row("Miniket Rice 5kg");
            session.Do($"toggle {session.Number("switch off")}");
            session.Do($"toggle {session.Number("switch off")}");
            // Shelving one incoming thing at warehouse 3 behind the app's back makes the report's
            // quantities stale. After the reload alert, the total reads 4: the 5 that the previous
            // test splits as 3 plus 2, less the one shelved here.
            Things(session, 101, 3).First().State = ThingState.HeldInShelf;
            session.Tap("Report");

            Assert.Contains("<<alert>> Error: Sorting Quantities Changed. Screen Will Reload", session.Screen);
            session.Answer("ok");
            // The \r is stripped so the check holds whichever line ending the screen text uses.
            Assert.Contains("Total Count: \n4", session.Screen.Replace("\r", ""));
        }

        [Fact]
        public void ProductShelving_ShelvesFromTheTransferZone_AndInAPotWarehouseFromBothZones()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Product Shelving");
            session.Row("Potato Chips 50g");
            session.Row("B-01");
            session.Tap("Report");
            Assert.Equal(4, Things(session, 105, 1).Count(t => t.State == ThingState.HeldInShelf && t.Location == "B-01"));

            session.Do("back");
            // The tool switches warehouse within the session: Dhaka, then Gulshan Pot, whose
            // things carry warehouse id 5 in the checks below.
            session.Tool("Metropolitan Area");
            session.Row("Dhaka");
            session.Row("Gulshan Pot");
            session.Row("Product Shelving");
            session.Row("Soybean Oil 1L");
            session.Row("G-01");
            session.Tap("Report");
            // The second tab lists the other zone, so shelving there as well covers both zones of
            // the Pot warehouse.
            session.Do("tab 1");
            session.Row("Miniket Rice 5kg");
            session.Row("G-01");
            session.Tap("Report");

            // Two soybean things from the first tab and two rice things from the second all end on
            // G-01.
            Assert.Equal(2, Things(session, 102, 5).Count(t => t.State == ThingState.HeldInShelf && t.Location == "G-01"));
            Assert.Equal(2, Things(session, 101, 5).Count(t => t.State == ThingState.HeldInShelf && t.Location == "G-01"));
        }

        [Fact]
        public void FrozenPerishableShelving_TransfersThenShelvesAtTheDestinationShelf()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Frozen Perishable Shelving");
            session.Row("Frozen Paratha 20pcs");
            // Picking 1 and reporting moves the paratha into InFrozenTransitToShelf, already
            // marked for F-02. The Transfer tool's report then completes the shelving there.
            session.Do($"pick {session.Number("picker")} 1");
            session.Tap("Report");
            Assert.Contains("(toast: Moved)", session.Screen);
            Assert.All(Things(session, 103, 1).Where(t => t.ShipmentId == null),
                t => Assert.Equal((ThingState.InFrozenTransitToShelf, "F-02"), (t.State, t.Location)));

            session.Tool("Transfer");
            session.Row("Frozen Paratha 20pcs");
            session.Tap("Report");

            Assert.All(Things(session, 103, 1).Where(t => t.ShipmentId == null),
                t => Assert.Equal((ThingState.HeldInShelf, "F-02"), (t.State, t.Location)));
        }

        [Fact]
        public void FrozenPerishableShelving_WithNoFreezerShelf_SaysSoAndMovesNothing()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            // Removing every freezer shelf of warehouse 1 leaves no destination to offer. The
            // report is refused with an alert, no loading text stays on screen, and the things
            // stay in the consolidation zone.
            session.Backend.Store.Shelves.RemoveAll(s => s.WarehouseId == 1 && s.StoreLocationType == Egg.Shared.Domain.Fulfillment.StoreLocationType.Freezer);
            session.Row("Frozen Perishable Shelving");
            session.Row("Frozen Paratha 20pcs");
            session.Tap("Report");

            Assert.Contains("<<alert>> No Shelf Selected: You must pick a destination shelf", session.Screen);
            Assert.DoesNotContain("(loading:", session.Screen);
            Assert.All(Things(session, 103, 1).Where(t => t.ShipmentId == null), t => Assert.Equal(ThingState.InFrozenConsolidationZone, t.State));
        }

        [Fact]
        public void LeftoverZones_ActOnARowsThings()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            // The overflow things are captured before the report, and all of them must end on
            // shelf A-01.
            var overflow = Things(session, 101, 1).Where(t => t.State == ThingState.HeldInImportOverflowZone).ToList();
            session.Row("Import Overflow Zone");
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");
            Assert.All(overflow, t => Assert.Equal((ThingState.HeldInShelf, "A-01"), (t.State, t.Location)));

            session.Do("back");
            session.Row("Unshelved Things");
            session.Row("Soybean Oil 1L");
            session.Tap("Report");
            Assert.Equal(2, Things(session, 102, 1).Count(t => t.State == ThingState.HeldInShelf && t.Location == "A-01"));

            session.Do("back");
            session.Tool("Metropolitan Area");
            session.Row("Dhaka");
            session.Row("Ashulia Export");
            session.Row("Unpacked Leftovers");
            session.Row("Potato Chips 50g");
            // A count of 1 with picker value 1 removes exactly one potato chips thing at warehouse
            // 4. Single fails if none or more than one is marked Removed.
            session.Type("", "1");
            session.Do($"pick {session.Number("picker")} 1");
            session.Tap("Report");
            Assert.Single(session.Backend.Store.Things, t => t.ProductVariantId == 105 && t.WarehouseId == 4 && t.Removed);
        }

        [Fact]
        public void ALongList_PagesAndSearches()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Product Shelving");
            // The seeded list fills two pages, so Spice Mix 25 appears only on page 2.
            Assert.Contains("Page 1 of 2", session.Screen);
            Assert.DoesNotContain("Spice Mix 25", session.Screen);

            session.Tap(">>");
            Assert.Contains("Page 2 of 2", session.Screen);
            Assert.Contains("Spice Mix 25", session.Screen);

            // The search for "Mix 07" must show 07 and must not show 08.
            session.Do($"type {session.Number("search")} Mix 07");
            session.Do($"tap {session.Number("search")}");
            Assert.Contains("Spice Mix 07", session.Screen);
            Assert.DoesNotContain("Spice Mix 08", session.Screen);
        }

        [Fact]
        public void AProductLockedOnTheServer_IsReleasedWhenTheListAppearsAgain()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Import Overflow Zone");
            session.Row("Miniket Rice 5kg");
            var overflow = Things(session, 101, 1).Where(t => t.State == ThingState.HeldInImportOverflowZone).ToList();
            // Opening the product locks its overflow things for user 1. Going back to the list
            // must release every one of them.
            Assert.All(overflow, t => Assert.Equal(1, t.LockedByUserId));

            session.Do("back");

            Assert.All(overflow, t => Assert.Null(t.LockedByUserId));
        }
    }
}
