using System;

namespace Egg.Shared.Domain.Inventory
{
    /// <summary>
    /// Where a thing is and what it waits for. States are combined with | where a list takes more
    /// than one, and travel to the server by name, so no member is renamed; add new members at the
    /// end.
    /// </summary>
    [Flags]
    public enum ThingState : long
    {
        HeldInShelf = 1 << 0,
        HeldInShelfForLocal = 1 << 1,
        HeldInShelfForExport = 1 << 2,
        HeldInShelfForIntraDispatch = 1 << 3,
        ReservedInShelfForExport = 1 << 4,
        ExcessAvailableInShelf = 1 << 5,
        InBasket = 1 << 6,
        BanishedFromBasket = 1 << 7,
        AvailableInPurchaseShelf = 1 << 8,
        HeldInPurchaseShelfForLocal = 1 << 9,
        HeldInPurchaseShelfForExport = 1 << 10,
        HeldInPurchaseShelfForIntraDispatch = 1 << 11,
        HeldInUnboxingZoneForExport = 1 << 12,
        ReservedInUnboxingZoneForExport = 1 << 13,
        HeldInImportOverflowZone = 1 << 14,
        InImportBasketShelvingFailed = 1 << 15,
        InTransferZoneReadyForShelving = 1 << 16,
        InUnpackedZoneWithNoShelfAssigned = 1 << 17,
        InUnpackedZoneWithShelfAssignment = 1 << 18,
        InIntraDispatchReceiveZone = 1 << 19,
        InReturnZoneNeverAssigned = 1 << 20,
        InReturnZonePreviouslyAssigned = 1 << 21,
        InReturnZoneReturnedFromCdvn = 1 << 22,
        InIncomingZone = 1 << 23,
        InImportBasket = 1 << 24,
        InFrozenConsolidationZone = 1 << 25,
        InFrozenTransitToShelf = 1 << 26,
        InReturnReshelvingZone = 1 << 27,
        FlaggedInShelf = 1 << 28,
        InVendorReplacementZone = 1 << 29,
        InRecycleZone = 1 << 30,
        InRecallTransit = 1L << 31,
        InRecycleTransit = 1L << 32,
        NeedToPurchase = 1L << 33,
        InDispatchZoneForExport = 1L << 34,
        CrossDockedForDispatch = 1L << 35,
        CrossDockedInTransit = 1L << 36,
        InIntraReturnZone = 1L << 37
    }

    public static class ThingStateExtensions
    {
        /// <summary>
        /// True when the two share at least one state.
        /// </summary>
        public static bool HasAnyOverlap(this ThingState state, ThingState other) => (state & other) != 0;
    }

    /// <summary>
    /// A ThingState handed on as it is; the explicit cast marks the places that pass a list's state
    /// on to a call that takes one state.
    /// </summary>
    public readonly struct SimpleThingState
    {
        private readonly ThingState _state;

        private SimpleThingState(ThingState state) => _state = state;

        public static explicit operator SimpleThingState(ThingState state) => new SimpleThingState(state);

        public static implicit operator ThingState(SimpleThingState state) => state._state;

        public override string ToString() => _state.ToString();
    }
}
