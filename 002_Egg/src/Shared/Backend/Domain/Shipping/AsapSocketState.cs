/*
 * ASAP socket states valued in steps of ten, from NotLocked at 10 to 60; zero has no name.
 */
namespace Egg.Shared.Backend.Domain.Shipping
{
    public enum AsapSocketState : byte
    {
        NotLocked = 0b0000_1010,
        Locked = 0b0001_0100,
        Failed = 0b0001_1110,
        Expired = 0b0010_1000,
        Cancelled = 0b0011_0010,
        CancelledAsItemsRequireMarketPurchase = 0b0011_1100
    }
}
