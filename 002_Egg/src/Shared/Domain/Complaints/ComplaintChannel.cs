/*
 * Channels a complaint can arrive through, numbered 1 to 12 as bytes; zero has no member.
 */
namespace Egg.Shared.Domain.Complaints
{
    public enum ComplaintChannel : byte
    {
        System = 1,
        LiveChat = 2,
        Email = 3,
        Phone = 4,
        SocialMedia = 5,
        App = 6,
        GooglePlayStore = 7,
        Website = 8,
        WhatsApp = 9,
        Survey = 10,
        Reconciliation = 11,
        PremiumCare = 12
    }
}
