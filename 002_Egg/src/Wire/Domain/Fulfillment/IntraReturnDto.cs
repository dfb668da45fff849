using System.Collections.Generic;
using Egg.Shared.Domain;

namespace Egg.Wire.Domain.Fulfillment
{
    /// <summary>
    /// Items of an intra-dispatch shipment that go back to the warehouse they came from, and the
    /// employee (by badge) who takes them.
    /// </summary>
    public class IntraReturnDto
    {
        public string ShipmentTag { get; set; }
        public int ReturnFromWarehouseId { get; set; }
        public string ReturnDestinationWarehouse { get; set; }
        public string ReturnByEmployeeBadgeId { get; set; }
        public List<ProductTaskDto> AvailableItemsForIntraReturn { get; set; } = new List<ProductTaskDto>();

        /// <summary>Slots of the shipment holding SKUs the system does not know.</summary>
        public SkuSlotDtoForWhOps[] UnknownItems { get; set; } = new SkuSlotDtoForWhOps[0];
    }
}
