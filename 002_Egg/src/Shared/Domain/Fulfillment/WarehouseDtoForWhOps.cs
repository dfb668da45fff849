/*
 * Carries warehouses and metropolitan areas to the warehouse-ops app as plain settable properties;
 * a warehouse refers to its area only by the integer MetropolitanAreaId.
 */
namespace Egg.Shared.Domain.Fulfillment
{
    /// <summary>
    /// A warehouse as the warehouse-ops app sees it.
    /// </summary>
    public class WarehouseDtoForWhOps
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public WarehouseType Type { get; set; }
        public int MetropolitanAreaId { get; set; }
        public bool IsIntraDispatchSourceWarehouse { get; set; }
        public bool IsIntraDispatchDestinationWarehouse { get; set; }
    }

    public class MetropolitanAreaDtoForWhOps
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
