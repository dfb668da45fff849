/*
 * Describes one product variant, including its price fields, vendor and image, and the
 * StoreLocationType naming the part of the warehouse it is stored in.
 */
using Egg.Shared.Domain.Fulfillment;

namespace Egg.Wire.Domain.Catalog
{
    public class ProductVariantDto
    {
        public int ProductVariantId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public bool IsChildProduct { get; set; }
        public int? ChildForProductVariantId { get; set; }
        public int MaxCountForStacking { get; set; }
        public decimal? ListPrice { get; set; }
        public decimal Mrp { get; set; }
        public string Vendor { get; set; }
        public StoreLocationType StoreLocationType { get; set; }
    }
}
