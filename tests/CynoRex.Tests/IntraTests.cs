/*
 * Drives the intra shipment screens: picking at the source warehouse, and receiving and returning
 * at the destination, with the shipment tag either scanned or typed. ThingsOf captures a variant's
 * things before any action, so the same objects can be checked afterwards. The assertions compare
 * each thing's state and warehouse id. An unknown tag must leave every thing's Version at 1.
 */
using System.Linq;
using Egg.Shared.Domain.Inventory;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// Intra-dispatch picking at the source warehouse, and receiving and returning at the
    /// destination through the QR scanner.
    /// </summary>
    public class IntraTests
    {
        /// <summary>
        /// Matches things that are in the shipment, and also things at the Intra Return Receive
        /// location whatever their shipment. This way, return items kept outside the shipment are
        /// included.
        /// </summary>
        private static System.Collections.Generic.List<EggBackend.Thing> ThingsOf(AppSession session, int shipmentId, int productVariantId) =>
            session.Backend.Store.Things.Where(t => t.ProductVariantId == productVariantId &&
                                                    (t.ShipmentId == shipmentId || t.Location == "Intra Return Receive")).ToList();

        [Fact]
        public void IntraDispatchPicking_PicksAShipmentForTheOtherWarehouse()
        {
            using var session = AppSession.At("Tejgaon Warehouse");
            session.Row("Intra Dispatch Picking");
            session.Row("#6001");
            session.Row("Miniket Rice 5kg");
            session.Tap("Report");

            Assert.Contains("(toast: All Tasks Completed.)", session.Screen);
            Assert.All(session.Backend.Store.Things.Where(t => t.ShipmentId == 6001), t => Assert.Equal(ThingState.InBasket, t.State));
        }

        [Fact]
        public void IntraReceive_ReceivesAScannedShipmentAndReturnsItsReturnItems()
        {
            using var session = AppSession.At("Mirpur Warehouse");
            // The list is taken before the receive. Its objects are then checked directly, even
            // though their shipment or location may have changed.
            var returning = ThingsOf(session, 6002, 104);
            session.Row("Intra Receive");
            Assert.Contains("[QR scanner]", session.Screen);
            session.Do("scan IDS-6002");
            session.Tap("Perform Intra Receive");
            // The receive asks to assign the items to CDBD-17. Answering Yes leads on to the Intra
            // Return screen.
            Assert.Contains("assign these to CDBD CDBD-17", session.Screen);
            session.Answer("Yes");

            Assert.Contains("==== Intra Return ====", session.Screen);
            session.Row("Fresh Milk 1L");
            session.Do($"pick {session.Number("picker")} 1");
            session.Tap("Report");
            session.Tap("Perform Intra Return");

            // Variant 105 from shipment 6002 ends in the receive zone of warehouse 2. The captured
            // variant 104 items are back on a shelf in warehouse 1.
            Assert.All(ThingsOf(session, 6002, 105), t => Assert.Equal((ThingState.InIntraDispatchReceiveZone, 2), (t.State, t.WarehouseId)));
            Assert.All(returning, t => Assert.Equal((ThingState.HeldInShelf, 1), (t.State, t.WarehouseId)));
        }

        [Fact]
        public void IntraDispatchReturns_ByManualEntry_ShowsUnknownItems_ActsOnAProduct_AndReturnsTheRest()
        {
            using var session = AppSession.At("Mirpur Warehouse");
            var returning = ThingsOf(session, 6003, 102);
            session.Row("Intra Dispatch Returns");
            session.Do("manual");
            // Type's first argument is the field's placeholder text, which is how the field is
            // found.
            session.Type("Eg: 2345A", "IDS-6003");
            session.Tap("Perform Intra Return");
            // The returns screen lists an unknown item, here SKU-0077, before the test goes back
            // to act on a product.
            Assert.Contains("SKU-0077", session.Screen);
            session.Do("back");

            session.Row("Soybean Oil 1L");
            session.Type("", "1");
            session.Tap("Report");
            session.Do("back");
            session.Tap("Perform Intra Return");

            // Reporting a count of 1 leaves one soybean thing in the reshelving zone at warehouse
            // 2. Perform Intra Return sends the other back onto a shelf in warehouse 1.
            Assert.Equal(1, returning.Count(t => t.State == ThingState.InReturnReshelvingZone && t.WarehouseId == 2));
            Assert.Equal(1, returning.Count(t => t.State == ThingState.HeldInShelf && t.WarehouseId == 1));
        }

        [Fact]
        public void AnUnknownTag_IsReportedAndChangesNothing()
        {
            using var session = AppSession.At("Mirpur Warehouse");
            session.Row("Intra Dispatch Returns");
            session.Do("manual");
            session.Type("Eg: 2345A", "IDS-9999");
            session.Tap("Perform Intra Return");

            Assert.Contains("<<alert>> Error: Failed to Fetch Intra Return Items", session.Screen);
            // Every thing still at Version 1 shows that the failed fetch for IDS-9999 wrote
            // nothing.
            Assert.All(session.Backend.Store.Things, t => Assert.Equal(1, t.Version));
        }
    }
}
