/*
 * Int-backed delivery media with All at 0; PushNotifications through SocialMedia then run 1 to 5.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.MarketingCampaign
{
    public enum MediaType
    {
        All,
        [Display(Name = "Push Notification")]
        PushNotifications,
        Sms,
        Email
        , Viber
        , SocialMedia
    }
}
