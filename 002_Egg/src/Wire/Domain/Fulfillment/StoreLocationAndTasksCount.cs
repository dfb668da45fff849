/*
 * Pairs a store location type with its total count of tasks.
 */
using Egg.Shared.Domain.Fulfillment;

namespace Egg.Wire.Domain.Fulfillment
{
    public class StoreLocationAndTasksCount
    {
        public StoreLocationType StoreLocationType { get; set; }
        public int TotalTaskCount { get; set; }
    }
}
