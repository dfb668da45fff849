/*
 * Int-backed banner placements, each with a Display label; only two members set explicit values.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.Marketing
{
    public enum BannerType
    {
        [Display(Name = "Home Page Banner")]
        HomePageBanner,
        [Display(Name = "Landing Page Category Banner")]
        LandingPageAdBanner = 2,
        /// <summary>
        /// Implicitly 3, one past LandingPageAdBanner's 2; the value 1 is unused.
        /// </summary>
        [Display(Name = "App Home Banner")]
        AppHomeBanner,
        [Display(Name = "Search Banner")]
        SearchAdBanner = 51,
        /// <summary>
        /// Counts on from SearchAdBanner's 51, so this is 52, RecipePageAdBanner 53 and Story 54.
        /// </summary>
        [Display(Name = "Confirmation Page Banner")]
        ConfirmationPageAdBanner,
        [Display(Name = "Recipe Page Banner")]
        RecipePageAdBanner,
        [Display(Name = "Story")]
        Story
    }
}
