namespace Egg.Shared.Domain
{
    /// <summary>
    /// A tote (a crate things travel in) and its tag.
    /// </summary>
    public class TotesDtoForWhOps
    {
        public string Tag { get; set; }
    }

    public class ToteItemDtoForWhOps
    {
        public int ProductVariantId { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// A slot of a shipment holding items of one SKU.
    /// </summary>
    public class SkuSlotDtoForWhOps
    {
        public string Sku { get; set; }
        public int Quantity { get; set; }
    }
}
