/*
 * Byte-backed slot window lengths, with All at 0 ahead of the three lengths.
 */
namespace Egg.Wire.Domain.Orders
{
    public enum DeliverySlotWindowSpan : byte
    {
        All = 0,
        ThirtyMinsSlot = 1,
        OneHourSlot = 2,
        MoreThanOneHourSlot = 3
    }
}
