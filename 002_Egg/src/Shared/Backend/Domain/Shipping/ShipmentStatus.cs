/*
 * Byte-backed shipment states numbered 1 to 10. The default zero matches no member, so an unset
 * ShipmentStatus is not Unconfirmed.
 */
namespace Egg.Shared.Backend.Domain.Shipping
{
    public enum ShipmentStatus : byte
    {
        Unconfirmed = 0b0001,
        Pending = 0b0010,
        PreparingNonPerishables = 0b0011,
        PreparingAllItems = 0b0100,
        PreparedOrReadyForRouting = 0b0101,
        WaitingForPickup = 0b0110,
        InTransit = 0b0111,
        Delivered = 0b1000,
        Cancelled = 0b1001,
        UnableToDeliver = 0b1010
    }
}
