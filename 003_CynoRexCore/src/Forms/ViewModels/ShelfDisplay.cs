using Egg.Wire.Domain.Catalog;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// A shelf (or zone) row: where, and how many of the product it holds or takes.
    /// </summary>
    public class ShelfDisplay
    {
        public ProductVariantDto ProductVariant { get; set; }
        public string Location { get; set; }
        public string Room { get; set; }
        public string Floor { get; set; }
        public string ShelfZone { get; set; }
        public int Quantity { get; set; }
        public int CartonSize { get; set; }
    }
}
