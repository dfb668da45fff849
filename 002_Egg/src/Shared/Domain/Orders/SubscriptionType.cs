/*
 * Byte-backed subscription periods, with Weekly at 1 and Monthly at 2; none is 0.
 */
namespace Egg.Shared.Domain.Orders
{
    public enum SubscriptionType : byte
    {
        Weekly = 1,
        Monthly = 2
    }
}
