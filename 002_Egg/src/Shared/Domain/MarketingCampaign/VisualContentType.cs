/*
 * Byte-backed visual kinds: None is 1, Picture 2, Video 3, and no member is 0.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.MarketingCampaign
{
    public enum VisualContentType : byte
    {
        [Display(Name = "No Visual")]
        None = 1, Picture, Video
    }
}
