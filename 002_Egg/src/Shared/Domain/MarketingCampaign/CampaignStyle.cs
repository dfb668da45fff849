/*
 * Byte-backed campaign styles numbered 1 to 5.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.MarketingCampaign
{
    public enum CampaignStyle : byte
    {
        Standard = 1,
        Sponsored = 2,
        Partnership = 3,
        Clearance = 4,
        /// <summary>
        /// Its Display label reads as an A/B test variation.
        /// </summary>
        [Display(Name="A/B Test Variation")]
        Experiment = 5
    }
}
