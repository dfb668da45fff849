/*
 * Byte-backed order states, from New at 0 with gaps up to Cancelled at 40.
 */
namespace Egg.Wire.Domain.Orders
{
    public enum OrderStatus : byte
    {
        New = 0,
        VerificationRequired = 5,
        Pending = 10,
        Processing = 20,
        Complete = 30,
        Cancelled = 40
    }
}
