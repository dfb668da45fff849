/*
 * Describes warehouse tasks by product and place, plus two small lookups: a market purchase shelf,
 * and a shelf with its room and floor. ProductTaskDto pairs a product variant with its state,
 * place, quantity, carton size and assignee.
 */
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Catalog;

namespace Egg.Wire.Domain.Fulfillment
{
    /// <summary>
    /// A product with things waiting for an operation at one place (a shelf, a zone).
    /// </summary>
    public class ProductTaskDto
    {
        public ProductVariantDto ProductVariant { get; set; }
        /// <summary>
        /// ThingState is a [Flags] enum, so this value may combine several states; HasAnyOverlap
        /// tests it against a set.
        /// </summary>
        public ThingState ThingState { get; set; }
        public string ContextualLocation { get; set; }
        public string Room { get; set; }
        public string Floor { get; set; }
        public string ShelfZone { get; set; }
        public int Quantity { get; set; }
        public int CartonSize { get; set; }
        public string AssignedToEmployeeName { get; set; }
    }

    public class MarketPurchaseShelfDto
    {
        public int MarketPurchaseShelfId { get; set; }
        public string Name { get; set; }
    }

    public class ShelfDto
    {
        public int ShelfId { get; set; }
        public string Name { get; set; }
        public string Room { get; set; }
        public string Floor { get; set; }
    }
}
