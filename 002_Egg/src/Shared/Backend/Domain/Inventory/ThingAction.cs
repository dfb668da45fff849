/*
 * Byte-backed list of actions recorded against an inventory thing, covering receiving, shelving,
 * shipment, returns, market purchases, cross-docking, recalls and transmutation. Each member has
 * an explicit binary literal, so reordering members does not change their numbers. A new member
 * needs a value that no other member uses, and it must be no more than 255. The System import
 * supplies the Obsolete attribute used below.
 */
using System;

namespace Egg.Shared.Backend.Domain.Inventory
{
    public enum ThingAction : byte
    {
        /// <summary>
        /// Created is zero, so an uninitialized ThingAction field or default(ThingAction) reads as
        /// Created.
        /// </summary>
        Created = 0b0000,
        ReceivedNonPerishablesFromVendorByStaff = 0b0001,
        /// <summary>
        /// TransferredStockByStaff (2) and TransferredCartonStockByStaff (0b0101_1010, which is 90)
        /// are separate actions.
        /// </summary>
        TransferredStockByStaff = 0b0010,
        /// <summary>
        /// Numbering jumps from 0b0010 (2) to 0b0100 (4); value 3 is not assigned to any member.
        /// </summary>
        ReportedWasted = 0b0100,
        ReportedMissingByStaff = 0b0101,
        ReportedDamagedByStaff = 0b0110,
        ReportedExpiredByStaff = 0b0111,
        /// <summary>
        /// UndoByStaff (8) and Undo (0b0001_1010, which is 26) are separate actions with different
        /// numbers.
        /// </summary>
        UndoByStaff = 0b1000,
        ShelvedByStaff = 0b1001,
        AssignedToShipment = 0b1010,
        UnassignedFromShipment = 0b1011,
        PickedByStaff = 0b1100,
        SentForDelivery = 0b1101,
        Delivered = 0b1110,
        RejectedByCustomer = 0b1111,
        ReturnPickedUp = 0b0001_0000,
        ReturnDeposited = 0b0001_0001,
        PurchasedFromMarketByStaff = 0b0001_0010,
        PurchaseMergedByStaff = 0b0001_0011,
        /// <summary>
        /// Value 20 (0b0001_0100) is skipped between PurchaseMergedByStaff (19) and this member
        /// (21).
        /// </summary>
        SentToVendorReturnZoneByStaff = 0b0001_0101,
        SentBackToVendor = 0b0001_0110,
        RejectedByVendor = 0b0001_0111,
        Recycled = 0b0001_1000,
        Requisitioned = 0b0001_1001,
        Undo = 0b0001_1010,
        QueuedForMarketPurchase = 0b0001_1011,
        /// <summary>
        /// Value 28 (0b0001_1100) is skipped here, between 27 and 29.
        /// </summary>
        MarketPurchaseFailedByStaff = 0b0001_1101,
        /// <summary>
        /// The AlsoFlagged actions (30, 31 and 32) differ from the Reported actions (5 to 7) and
        /// from the Confirmed actions (35 to 37).
        /// </summary>
        AlsoFlaggedMissing = 0b0001_1110,
        AlsoFlaggedDamaged = 0b0001_1111,
        AlsoFlaggedExpired = 0b0010_0000,
        UnflaggedByStaff = 0b0010_0001,
        FoundSomeShit = 0b0010_0010,
        ConfirmedMissingByStaff = 0b0010_0011,
        ConfirmedDamagedByStaff = 0b0010_0100,
        ConfirmedExpiredByStaff = 0b0010_0101,
        AssignedToShipmentForExport = 0b0010_0110,
        /// <summary>
        /// Value 39 (0b0010_0111) is skipped; this member is 40.
        /// </summary>
        ReceivedPerishablesFromVendorByStaff = 0b0010_1000,
        ReconciledExcessMarketPurchase = 0b0010_1001,
        ReceivedForRecyclingByStaff = 0b0010_1010,
        SentToSortingByStaff = 0b0010_1011,
        SentToTransferZoneByStaff = 0b0010_1100,
        SentToReturnZoneByStaff = 0b0010_1101,
        QueuedForDeficitMarketPurchase = 0b0010_1110,
        MarketPurchaseCancelled = 0b0010_1111,
        MarkedForVendorReturn = 0b0011_0000,
        ConfirmedReturnToVendor = 0b0011_0001,

        /// <summary>
        /// Obsolete makes the compiler warn wherever this member is referenced, while value 50
        /// stays defined, so a cast from 50 still yields it. SentToPurchaseShelfByStaff is a
        /// distinct member at 0b1001_0101 (149).
        /// </summary>
        [Obsolete("Market Purchase Shelf")]
        SentToPurchaseZoneByStaff = 0b0011_0010,
        PickedUpReturnByStaff = 0b0011_0011,
        CancelledCustomerReturn = 0b0011_0100,
        ReportedMissingByCustomer = 0b0011_0101,
        MarkedForRebalancingByStaff = 0b0011_0110,
        MarkedForRecallBySystem = 0b0011_0111,
        CancelledRecall = 0b0011_1000,
        ReceivedRecallByStaff = 0b0011_1001,
        SortedToWarehouse = 0b0011_1010,
        FoundThingInACorner = 0b0011_1011,
        SentToReturnReshelvingZoneByStaff = 0b0011_1100,
        RescheduledShipment = 0b0011_1101,
        MarkedReadyShipment = 0b0011_1110,
        ReceivedNonPerishablesDirectlyIntoWarehouseFromVendorByStaff = 0b0011_1111,
        MovedToTransferZoneByStaff = 0b0100_0000,
        ShelfAssignedBySystem = 0b0100_0001,
        ShelfNotAssignedBySystem = 0b0100_0010,
        /// <summary>
        /// MovedFromShelfToShelf (67) and MovedFromShelfToShelfByStaff (0b1001_0011, which is 147)
        /// are separate values, so a check must name the one it means.
        /// </summary>
        MovedFromShelfToShelf = 0b0100_0011,
        ShelfSpaceNotFoundBySystem = 0b0100_0100,
        StaticallyAssignedShelfNotFoundBySystem = 0b0100_0101,
        /// <summary>
        /// System and staff variants are distinct members: MovedToTransferZoneBySystem is 70 and
        /// MovedToTransferZoneByStaff is 64.
        /// </summary>
        MovedToTransferZoneBySystem = 0b0100_0110,
        MovedToReturnReshelvingZoneBySystem = 0b0100_0111,
        MovedToReturnReshelvingZoneByStaff = 0b0100_1000,
        RectifiedWarehouseLocation = 0b0100_1001,
        FoundThingInACornerInSourcingOnlyWarehouse = 0b0100_1010,
        MovedAssignedThingToHeldInShelfTransitionZone = 0b0100_1011,
        ReceivedAndHeldNonPerishablesFromVendorByStaff = 0b0100_1100,
        MovedToIncomingZoneBySystem = 0b0100_1101,
        MovedToIncomingZoneByStaff = 0b0100_1110,
        MarkedForTransmutation = 0b0100_1111,
        CancelledTransmutation = 0b0101_0000,
        TransmutedOutToDifferentProduct = 0b0101_0001,

        /// <summary>
        /// Obsolete has no message here; the compiler still warns on use, and value 82 remains
        /// valid.
        /// </summary>
        [Obsolete]
        PreparedForTransmutingIn = 0b0101_0010,
        TransmutedInFromDifferentProduct = 0b0101_0011,
        CancelledSortedToWarehouse = 0b0101_0100,
        /// <summary>
        /// Binary 0b0101_0101 is 64 + 16 + 4 + 1 = 85.
        /// </summary>
        PickedForExportByStaff = 0b0101_0101,
        MovedToImportBasketBySystem = 0b0101_0110,
        MovedToImportOverflowZoneByStaff = 0b0101_0111,
        AssignedToWarehouseForSecondBatchByStaff = 0b0101_1000,
        ReceivedAndShelvedPerishablesDirectlyIntoWarehouseFromVendorByStaff = 0b0101_1001,
        TransferredCartonStockByStaff = 0b0101_1010,
        MovedToCartonTransferZoneByStaff = 0b0101_1011,
        MovedToCartonTransferZoneBySystem = 0b0101_1100,
        ReservedForExportToWarehouseBySystem = 0b0101_1101,
        CancelReservationForExportBySystem = 0b0101_1110,
        CancelReservationForExportByStaff = 0b0101_1111,
        MovedToUnboxingZoneByStaff = 0b0110_0000,
        MovedToDispatchZoneByStaff = 0b0110_0001,
        SentToDispatchWarehouseByStaff = 0b0110_0010,
        SortedToExportWarehouse = 0b0110_0011,
        ReceivedNonPerishablesInCartonDirectlyIntoWarehouseFromVendorByStaff = 0b0110_0100,
        MovedToImportBasketByStaff = 0b0110_0101,
        FoundThingInExportWarehouse = 0b0110_0110,
        FoundCartonInExportWarehouse = 0b0110_0111,
        CrossDockedByStaff = 0b0110_1000,
        SentToOwningWarehouseFromCrossDockedWarehouseByStaff = 0b0110_1001,
        CrossDockReceivedNonPerishablesByStaff = 0b0110_1010,
        CrossDockReceivedNonPerishablesAndHeldByStaff = 0b0110_1011,
        CrossDockReceivedNonPerishablesAndHeldIndefinitelyByStaff = 0b0110_1100,
        MovedToDispatchWarehouse = 0b0110_1101,
        ReceivedCrossDockedReturnOrderByStaff = 0b0110_1110,
        AssignedToShipmentForIntraDispatch = 0b0110_1111,
        MovedToIntraDispatchTransit = 0b0111_0000,
        MovedToIntraDispatchReceiveZoneByStaff = 0b0111_0001,
        MergeIntraDispatchedThingByStaff = 0b0111_0010,
        SendToIntraReturnZoneByStaff = 0b0111_0011,
        SendIntraReturnItemsToReshelvingZoneByStaff = 0b0111_0100,
        /// <summary>
        /// MarkedForRecallByStaff (117) differs from MarkedForRecallBySystem (55).
        /// </summary>
        MarkedForRecallByStaff = 0b0111_0101,
        SentToCrossDockRecipientWarehouseByStaff = 0b0111_0110,
        ReceivedCrossDockedRebalanceItemsByStaff = 0b0111_0111,
        MovedFromInactiveWarehouseToSourcingWarehouse = 0b0111_1000,
        SentToDispatcher = 0b0111_1001,
        SentToReturnZoneFromDispatcher = 0b0111_1010,
        /// <summary>
        /// The FromDispatcher reporting actions (123 to 125) are separate from
        /// ReportedMissingByStaff (5), ReportedDamagedByStaff (6) and ReportedExpiredByStaff (7).
        /// </summary>
        ReportedMissingByStaffFromDispatcher = 0b0111_1011,
        ReportedDamagedByStaffFromDispatcher = 0b0111_1100,
        ReportedExpiredByStaffFromDispatcher = 0b0111_1101,

        /// <summary>
        /// Obsolete; DeliveredMarketItemsToWarehouseShelfByStaff has its own value, 148, and does
        /// not reuse 126.
        /// </summary>
        [Obsolete]
        DeliveredMarketItemsToWarehouseByStaff = 0b0111_1110,
        UndoMarketPurchaseByStaff = 0b0111_1111,
        /// <summary>
        /// From here on, values need all eight bits: 0b1000_0000 is 128, still inside the byte
        /// range of 0 to 255.
        /// </summary>
        MoveToUnpackedZoneBySystem = 0b1000_0000,
        MoveToUnpackedZoneByStaff = 0b1000_0001,
        ReceivedInReturnZoneFromCdvn = 0b1000_0010,
        QueuedMarketPurchaseForIntraDispatch = 0b1000_0011,
        MovedToIntraDispatchBasketForInvalidThingInBasket = 0b1000_0100,
        ShelvedAfterTransmutation = 0b1000_0101,
        PrunedAfterTransmutation = 0b1000_0110,
        ReceivedCrossDockedReturnItemsByStaff = 0b1000_0111,
        SentToVendorReplacementZoneByStaff = 0b1000_1000,
        ReceivedVendorReplacementByStaff = 0b1000_1001,
        QueuedMarketPurchaseForExport = 0b1000_1010,
        MovedFromSourcingToSourcingWarehouse = 0b1000_1011,
        MarkedForBanishment = 0b1000_1100,
        UnassignedFromShipmentByStaff = 0b1000_1101,
        UnassignedFromDispatcherShipmentDueToCancellation = 0b1000_1110,
        ExcessThingReceivedAtReturn = 0b1000_1111,
        MarkedForStockClearanceByStaff = 0b1001_0000,
        UnmarkedForStockClearanceByStaff = 0b1001_0001,
        MissingThingMappedToFoundThing = 0b1001_0010,
        MovedFromShelfToShelfByStaff = 0b1001_0011,
        DeliveredMarketItemsToWarehouseShelfByStaff = 0b1001_0100,
        SentToPurchaseShelfByStaff = 0b1001_0101,
        MovedToVendorRejectReturnPendingZoneByStaff = 0b1001_0110,
        SendBackToVendorAfterRejectionByStaff = 0b1001_0111,
        /// <summary>
        /// This is the highest value, 0b1001_1000 (152); the next unused number after it is 153.
        /// Anything above 255 would not compile for a byte enum.
        /// </summary>
        MovedFromPurchaseShelfToPurchaseShelfByStaff = 0b1001_1000,
    }
}
