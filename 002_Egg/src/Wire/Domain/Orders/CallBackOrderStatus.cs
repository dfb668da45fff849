/*
 * Byte-backed callback outcome; Delivered is 0, so an unset value reads as Delivered.
 */
namespace Egg.Wire.Domain.Orders
{
    public enum CallBackOrderStatus : byte
    {
        Delivered = 0,
        Cancelled = 1
    }
}
