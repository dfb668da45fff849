namespace Egg.Wire.Domain.Fulfillment
{
    /// <summary>
    /// Which side of a cross dock the user works on: sending things on, or receiving them.
    /// </summary>
    public enum CrossDockAction
    {
        Dispatch,
        Receive
    }

    /// <summary>
    /// What brought cross-docked things together: a vendor's order, a stock rebalance between
    /// warehouses, or items returned.
    /// </summary>
    public enum CrossDockEntityType
    {
        VendorOrder,
        Rebalance,
        ReturnItems
    }

    public class CrossDockEntityDto
    {
        public CrossDockEntityType EntityType { get; set; }
        public int EntityId { get; set; }
    }

    /// <summary>
    /// One cross-docked entity (e.g. a vendor's order) with its products.
    /// </summary>
    public class CrossDockedItemDto
    {
        public CrossDockEntityDto CrossDockEntity { get; set; }
        public string VendorName { get; set; }
        public int ProductVariantCount { get; set; }
        public string AssignedEmployeeName { get; set; }
        public int CrossDockedAtWarehouseId { get; set; }
        public int SourcingWarehouseId { get; set; }
        public CrossDockAction CrossDockAction { get; set; }
    }

    public class VendorDto
    {
        public int VendorId { get; set; }
        public string Name { get; set; }
        public int CrossDockedOrderCount { get; set; }
    }

    /// <summary>
    /// A warehouse that has cross-docked things to send or receive, and how many products.
    /// </summary>
    public class CrossDockWarehouseDto
    {
        public Egg.Shared.Domain.Fulfillment.WarehouseDtoForWhOps Warehouse { get; set; }
        public int ProductVariantCount { get; set; }
    }

    /// <summary>
    /// A product of a cross-docked entity, and how many of its things are there.
    /// </summary>
    public class CrossDockedProductDto
    {
        public Egg.Wire.Domain.Catalog.ProductVariantDto ProductVariant { get; set; }
        public int Quantity { get; set; }
        public string AssignedEmployeeName { get; set; }
    }
}
