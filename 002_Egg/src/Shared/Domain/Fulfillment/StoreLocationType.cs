namespace Egg.Shared.Domain.Fulfillment
{
    /// <summary>
    /// The part of a warehouse a product is stored in. Numbers are implicit: add new members at
    /// the end.
    /// </summary>
    public enum StoreLocationType
    {
        Ambient,
        Rack,
        Freezer,
        Perishable
    }
}
