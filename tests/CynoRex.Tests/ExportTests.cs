/*
 * Drives the export warehouse's tiles and checks cartons and things in the backend Store. Some
 * tests edit the Store between steps to reach the app's refusal and reload paths, for example by
 * bumping a Version. Others read the client's own tally from session.App.State.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// The export warehouse's tiles: carton picking and shelving, export picking and sorting.
    /// </summary>
    public class ExportTests
    {
        [Fact]
        public void CartonPicking_PicksCartonsForOrders_AndRefusesACountAboveThem()
        {
            using var session = AppSession.At("Ashulia Export");
            session.Row("Carton Picking");
            session.Row("Miniket Rice 5kg");
            session.Type("", "4");
            session.Tap("Report");
            // Typing 4 is refused with an alert that gives the range 1 to 3. After the alert is
            // dismissed, every carton of variant 101 still has Version 1, so the refused count
            // changed nothing on the server.
            Assert.Contains("<<alert>> Invalid Number Entered: Enter a number between 1 and 3.", session.Screen);
            session.Answer("ok");
            Assert.All(session.Backend.Store.Cartons.Where(c => c.ProductVariantId == 101), c => Assert.Equal(1, c.Version));

            // Backing out releases the cartons the page locked.
            session.Do("back");
            Assert.All(session.Backend.Store.Cartons.Where(c => c.ProductVariantId == 101), c => Assert.Null(c.LockedByUserId));

            session.Row("Miniket Rice 5kg");
            // The count 3 is the top of the allowed range. The row then leaves the list, and every
            // carton of the variant goes InBasket.
            session.Type("", "3");
            session.Tap("Report");

            Assert.Contains("No items here.", session.Screen);
            Assert.All(session.Backend.Store.Cartons.Where(c => c.ProductVariantId == 101), c => Assert.Equal(ThingState.InBasket, c.State));
            // PickedThingsCount is read from the app's state, not the Store, so this checks the
            // client's running tally after the pick.
            Assert.Equal(43, session.App.State.PickedThingsCount);
        }

        [Fact]
        public void CartonShelving_ShelvesCartonsOntoTheChosenShelf()
        {
            using var session = AppSession.At("Ashulia Export");
            session.Row("Carton Shelving");
            session.Row("Soybean Oil 1L");
            session.Row("C-02");
            session.Tap("Report");

            Assert.All(session.Backend.Store.Cartons.Where(c => c.ProductVariantId == 102),
                c => Assert.Equal((ThingState.HeldInShelf, "C-02"), (c.State, c.Location)));
        }

        [Fact]
        public void ExportPicking_PicksFromBothZonesForOneImportWarehouse()
        {
            using var session = AppSession.At("Ashulia Export");
            session.Row("Export Picking");
            session.Row("Tejgaon Warehouse");
            Assert.Contains("Fresh Milk 1L", session.Screen);
            Assert.DoesNotContain("Miniket Rice 5kg", session.Screen);
            session.Row("Fresh Milk 1L");
            session.Tap("Report");
            session.Do("tab 1");
            session.Row("Potato Chips 50g");
            session.Tap("Report");

            // The is 104 or 105 pattern tests only the variant. The && terms further limit the
            // things to warehouse 4 with destination 1.
            Assert.All(session.Backend.Store.Things.Where(t => t.WarehouseId == 4 && t.DestinationWarehouseId == 1 && t.ProductVariantId is 104 or 105),
                t => Assert.Equal(ThingState.InDispatchZoneForExport, t.State));
        }

        [Fact]
        public void ExportSorting_SortsAProductToTwoImportWarehouses_AndReloadsWhenQuantitiesChange()
        {
            using var session = AppSession.At("Ashulia Export");
            session.Row("Export Sorting");
            session.Row("Frozen Paratha 20pcs");
            // Two switches are turned on before the first report, and the same pair is turned on
            // again after the reload.
            session.Do($"toggle {session.Number("switch off")}");
            session.Do($"toggle {session.Number("switch off")}");
            // The unboxed things are captured before reporting, so the same objects can be checked
            // at the end. Bumping one thing's Version puts the app's copy out of date, and the
            // report then gets the reload alert.
            var unboxed = session.Backend.Store.Things.Where(t => t.WarehouseId == 4 && t.State == ThingState.HeldInUnboxingZoneForExport).ToList();
            unboxed[0].Version++;
            session.Tap("Report");
            Assert.Contains("Sorting Quantities Changed. Screen Will Reload", session.Screen);
            session.Answer("ok");

            session.Do($"toggle {session.Number("switch off")}");
            session.Do($"toggle {session.Number("switch off")}");
            session.Tap("Report");

            Assert.Contains("(toast: Reported)", session.Screen);
            // The three unboxed things end with destinations 1, 1 and 2. Ordering the values first
            // makes the check ignore which thing went where.
            Assert.Equal(new int?[] { 1, 1, 2 }, unboxed.Select(t => t.DestinationWarehouseId).OrderBy(d => d));
            Assert.All(unboxed, t => Assert.Equal(ThingState.HeldInShelfForExport, t.State));
        }
    }
}
