/*
 * Coupon states, from Inactive (0, the default) to Expired (5).
 */
namespace Egg.Shared.Domain.Customers
{
    public enum CouponStatus
    {
        Inactive = 0,
        Active = 1,
        Applied = 2,
        Cancelled = 3,
        Swapped = 4,
        Expired = 5
    }
}
