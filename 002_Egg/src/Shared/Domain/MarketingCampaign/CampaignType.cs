/*
 * Five byte-backed campaign types, numbered 1 to 5 from Acquisition.
 */
namespace Egg.Shared.Domain.MarketingCampaign
{
    public enum CampaignType : byte
    {
        Acquisition = 1,
        Retention = 2,
        Resurrection = 3,
        Engagement = 4,
        Collaboration = 5
    }
}
