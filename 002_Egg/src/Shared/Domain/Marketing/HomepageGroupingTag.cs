/*
 * Int-backed slots for homepage, landing page and app home banners, with None as 0 and no explicit
 * values.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.Marketing
{
    public enum HomepageGroupingTag
    {
        /// <summary>
        /// Each later member takes the next implicit int, so Square is 1 and AppHomeBottom is 12;
        /// inserting or reordering members changes the number behind every member below that point.
        /// </summary>
        None,
        [Display(Name="Square Banner")]
        Square,
        [Display(Name="Right Top Banner")]
        RightTop,
        [Display(Name="Right Bottom Banner")]
        RightBottom,
        [Display(Name="Landing Page Top Banner 1")]
        LandingTop1,
        [Display(Name="Landing Page Top Banner 2")]
        LandingTop2,
        [Display(Name="Landing Page Bottom Banner 1")]
        LandingBottom1,
        [Display(Name="Landing Page Bottom Banner 2")]
        LandingBottom2,
        [Display(Name="App Home Tile for Spotlight Section")]
        AppHomeTop,
        [Display(Name="App Home First Rectangular Banner for Only for Egg")]
        AppHomeMiddle1,
        [Display(Name="App Home Square for Only for Egg")]
        AppHomeMiddleSquared,
        /// <summary>
        /// AppHomeMiddle3 is 11, directly after AppHomeMiddleSquared at 10; no AppHomeMiddle2
        /// exists.
        /// </summary>
        [Display(Name="App Home Second Rectangular Banner for Only for Egg")]
        AppHomeMiddle3,
        [Display(Name="App Home Bottom Banner for Only for Egg")]
        AppHomeBottom
    }
}
