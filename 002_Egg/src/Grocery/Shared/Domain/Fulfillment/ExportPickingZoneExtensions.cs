/*
 * Maps each export picking zone to the inventory thing states that count as being in that zone.
 */
using Egg.Shared.Domain.Inventory;
using System;

namespace Egg.Grocery.Shared.Domain.Fulfillment
{
    public enum ExportPickingZone
    {
        // Referring to Export Picking Zones from export heavy warehouse
        Shelf = 0,
        PurchaseZone = 1,
    }

    public static class ExportPickingZoneTypeExtension
    {
        /// <summary>
        /// Shelf returns the bitwise OR of two ThingState values, and PurchaseZone returns one. Any
        /// other number cast to ExportPickingZone, such as 2, throws.
        /// </summary>
        public static ThingState GetAssociatedThingStateForTargetPickingZone(this ExportPickingZone pickingZone) =>
            pickingZone switch
            {
                ExportPickingZone.Shelf =>
                        ThingState.HeldInShelfForExport | ThingState.ReservedInShelfForExport,

                ExportPickingZone.PurchaseZone =>
                        ThingState.HeldInPurchaseShelfForExport,

                _ => throw new Exception("Invalid Export Picking Zone")
            };
    }
}
