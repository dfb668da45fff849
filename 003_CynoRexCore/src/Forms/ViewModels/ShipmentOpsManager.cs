/*
 * Fetches shipment tasks for one or more warehouse operations and tags each task with its
 * operation. It publishes them grouped by delivery slot in five collections: all tasks, and those
 * whose ShipmentThingAreas contains Rack, Ambient, Freezer or Perishable. Every public fetch goes
 * through Fetch, FetchTasks and Show, and each call replaces all five collections, so the last
 * fetch decides what every tab shows. A task in several areas appears in each of those tabs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using Nop.Core.Extensions;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// A warehouse's shipment tasks for one operation, grouped by delivery slot, all together and
    /// split by the store area their things are in (one list a tab).
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ShipmentOpsManager : BaseVm
    {
        public ShipmentOpsManager(WarehouseDtoForWhOps warehouse)
        {
            Warehouse = warehouse;
        }

        public WarehouseDtoForWhOps Warehouse { get; }

        public ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> AllGroupedShipments { get; private set; } = new();
        public ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> RackGroupedShipments { get; private set; } = new();
        public ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> AmbientGroupedShipments { get; private set; } = new();
        public ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> FreezerGroupedShipments { get; private set; } = new();
        public ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> PerishableGroupedShipments { get; private set; } = new();

        /// <summary>
        /// The only fetch that can ask for 15-minute shipments alone; every other fetch passes
        /// false.
        /// </summary>
        public Task FetchShipmentTasksForPickings(bool fifteenMinuteShipmentsOnly) =>
            Fetch(WarehouseOpsType.OrderPicking, fifteenMinuteShipmentsOnly);

        /// <summary>
        /// A single operation binds to the params overload, since the other Fetch needs a bool.
        /// </summary>
        public Task FetchShipmentTasksForBasketCleanup() => Fetch(WarehouseOpsType.CleanUpBasket);

        public Task FetchShipmentTasksForMergePurchases() => Fetch(WarehouseOpsType.MergePurchase);

        public Task FetchShipmentTasksForIntraDispatchPicking() => Fetch(WarehouseOpsType.IntraDispatchPicking);

        public Task FetchShipmentTasksForIntraDispatchMerging() => Fetch(WarehouseOpsType.IntraDispatchMerging);

        public Task FetchShipmentTasksForReturns() => Fetch(WarehouseOpsType.Returns);

        public Task FetchOutstanding15MinuteDeliveryShipments() => Fetch(WarehouseOpsType.OpsFor15MinDeliveries);

        /// <summary>
        /// The shipments of every operation the console shows.
        /// </summary>
        public Task FetchAllTypesOfShipments() => Fetch(WarehouseOpsType.OrderPicking, WarehouseOpsType.MergePurchase,
            WarehouseOpsType.IntraDispatchPicking, WarehouseOpsType.IntraDispatchMerging, WarehouseOpsType.Returns);

        private Task Fetch(WarehouseOpsType opsType, bool fifteenMinuteShipmentsOnly) =>
            Show(FetchTasks(opsType, fifteenMinuteShipmentsOnly));

        /// <summary>
        /// ToArray starts every FetchTasks call before Show awaits any of them, so each request is
        /// started before the first one is awaited.
        /// </summary>
        private Task Fetch(params WarehouseOpsType[] opsTypes) =>
            Show(opsTypes.Select(opsType => FetchTasks(opsType, false)).ToArray());

        /// <summary>
        /// Pairing each task with its operation keeps the operation known after lists from several
        /// operations are merged; a null reply counts as no tasks.
        /// </summary>
        private async Task<IEnumerable<KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> FetchTasks(WarehouseOpsType opsType, bool fifteenMinuteShipmentsOnly) =>
            ((await FarmRequests.GetShipmentTasks(Warehouse, opsType, fifteenMinuteShipmentsOnly)) ?? new List<ShipmentTaskDto>())
            .Select(task => new KeyValuePair<WarehouseOpsType, ShipmentTaskDto>(opsType, task));

        private async Task Show(params Task<IEnumerable<KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>>[] fetches)
        {
            var tasks = new List<KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>();
            // Results are appended in the order the operations were listed, whatever order the
            // replies arrive in.
            foreach (var fetch in fetches)
                tasks.AddRange(await fetch);
            // OrderBy is stable, so within one slot start the earlier-listed operation's tasks
            // stay first; in FetchAllTypesOfShipments, order picking comes before returns. Null
            // starts sort first.
            var bySlot = tasks.OrderBy(t => t.Value.DeliverySlot?.StartTime).ToList();

            // Because of the ToList above, the five groupings reuse one sorted list instead of
            // re-sorting it each time.
            AllGroupedShipments = GroupBySlot(bySlot);
            RackGroupedShipments = GroupBySlot(bySlot.Where(t => t.Value.ShipmentThingAreas.Contains("Rack")));
            AmbientGroupedShipments = GroupBySlot(bySlot.Where(t => t.Value.ShipmentThingAreas.Contains("Ambient")));
            FreezerGroupedShipments = GroupBySlot(bySlot.Where(t => t.Value.ShipmentThingAreas.Contains("Freezer")));
            PerishableGroupedShipments = GroupBySlot(bySlot.Where(t => t.Value.ShipmentThingAreas.Contains("Perishable")));
        }

        /// <summary>
        /// Tasks whose slots render to the same name share one group.
        /// </summary>
        private static ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDto>>> GroupBySlot(
            IEnumerable<KeyValuePair<WarehouseOpsType, ShipmentTaskDto>> tasks) =>
            tasks.ObservableCollectionFromGroupBy(t => SlotName(t.Value.DeliverySlot));

        /// <summary>
        /// A delivery slot as its staff see it, in Bangladesh time: "Mon 10:00AM - 11:00AM".
        /// </summary>
        public static string SlotName(DeliverySlotDto slot) =>
            slot == null ? "No Slot" : $"{slot.StartTime.ToBdt():ddd hh:mmtt} - {slot.EndTime.ToBdt():hh:mmtt}";
    }
}
