/*
 * Two byte-backed publisher states, Active at 10 and Blocked at 30, leaving 20 unused.
 */
namespace Egg.Shared.Domain.Referrals
{
    public enum PublisherStatus : byte
    {
        Active = 10,
        Blocked = 30
    }
}
