/*
 * Two sort directions with Display labels; NewestToOldest is 0 and so the default value.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.MarketingCampaign
{
  public enum SortingType
  {
    [Display(Name = "Newest to Oldest")]
    NewestToOldest,
    [Display(Name = "Oldest to Newest")]
    OldestToNewest
  }
}
