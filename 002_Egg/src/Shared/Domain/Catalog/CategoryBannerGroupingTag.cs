/*
 * Left or right grouping for category banners, with Left as the default.
 */
namespace Egg.Shared.Domain.Catalog
{

    public enum CategoryBannerGroupingTag
    {
        Left = 0,
        Right = 1
    }
}
