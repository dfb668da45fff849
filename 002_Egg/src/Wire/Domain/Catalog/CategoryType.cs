/*
 * Category kinds numbered 0 to 5, each given a Display label; NavigationCategory is 0 and so the
 * default.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Wire.Domain.Catalog
{
    public enum CategoryType
    {
        [Display(Name = "Navigation Category")]
        NavigationCategory = 0,
        [Display(Name = "Brand Category")]
        BrandCategory = 1,
        [Display(Name = "Home Page Category")]
        HomePageCategory = 2,
        [Display(Name = "Operations Category")]
        OperationalCategory = 3,
        /// <summary>
        /// Its Display label is Special Category, which differs from the member name.
        /// </summary>
        [Display(Name="Special Category")]
        CollectionsCategory = 4,
        [Display(Name="Default Category")]
        DefaultCategory = 5
    }
}
