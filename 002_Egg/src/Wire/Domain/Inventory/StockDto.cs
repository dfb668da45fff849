using Egg.Wire.Domain.Catalog;

namespace Egg.Wire.Domain.Inventory
{
    /// <summary>
    /// A product's stock on one shelf, in things and in cartons.
    /// </summary>
    public class StockDto
    {
        public ProductVariantDto ProductVariant { get; set; }
        public string ShelfName { get; set; }
        public string Room { get; set; }
        public string Floor { get; set; }
        public int Quantity { get; set; }
        public int QuantityAvailable { get; set; }
        public int NumberOfCartons { get; set; }
        public int CartonSize { get; set; }
    }
}
