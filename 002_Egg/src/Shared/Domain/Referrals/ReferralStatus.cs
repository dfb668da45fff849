/*
 * Byte-backed referral states in steps of ten: Pending, then Paid, then Cancelled.
 */
namespace Egg.Shared.Domain.Referrals
{
    public enum ReferralStatus : byte
    {
        Pending = 10,
        Paid = 20,
        Cancelled = 30
    }
}
