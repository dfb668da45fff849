/*
 * Two kinds of category banner picture, with CategoryBanner as the zero default.
 */
namespace Egg.Grocery.Shared.Domain.Catalog
{
    public enum CategoryPictureBannerType
    {
        CategoryBanner = 0,
        BrandCategory = 1,
    }
}
