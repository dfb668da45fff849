/*
 * Lists return shipment tasks for one thing state, grouped under delivery slot names, and lets the
 * user narrow them to one shipment group. A refresh stops the old tasks' timers, refetches and
 * regroups. InitializeShipmentGroupFilter then keeps that grouping as the unfiltered snapshot and
 * rebuilds the filter choices, and FilterShipmentTasks derives the shown list from the snapshot,
 * using helpers shared with ShipmentOpsVm.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The return shipments of one category (return-zone state), grouped by delivery slot and
    /// narrowed to one shipment group if the user picks one.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ReturnsVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        /// <summary>
        /// The grouping as last fetched; filtering always starts from here, so switching groups
        /// never loses tasks hidden by an earlier pick.
        /// </summary>
        private ObservableCollection<ObservableGrouping<string, ShipmentTaskDtoWithTimer>> _unfilteredShipmentTasks = new();

        public ReturnsVm(ThingState thingState, WarehouseDtoForWhOps warehouse)
        {
            SelectedThingsState = thingState;
            _warehouse = warehouse;
            // Order matters: the filter reads GroupedReturnShipmentTasks, so it has to run after
            // the refetch, and IsRefreshing is cleared only at the end to stop the pull-to-refresh
            // indicator.
            RefreshCommand = new Command(async () =>
            {
                await RefreshGroupedReturnShipmentTasks();
                InitializeShipmentGroupFilter();
                IsRefreshing = false;
            });
        }

        public ThingState SelectedThingsState { get; }
        public bool IsLoading { get; set; }
        public bool IsRefreshing { get; set; }
        public bool NoItemsToShow { get; set; }
        public Command RefreshCommand { get; }
        public bool ShowEmployeePerformance { get; set; } = true;
        public EmployeePerformanceTrackingVm PerformanceTrackingVm { get; } = new();
        public List<string> AvailableShipmentGroupFilters { get; set; } = new() { ShipmentOpsVm.AllShipmentGroups };
        public string SelectedShipmentGroupFilter { get; set; } = ShipmentOpsVm.AllShipmentGroups;
        public ObservableCollection<ObservableGrouping<string, ShipmentTaskDtoWithTimer>> GroupedReturnShipmentTasks { get; set; } = new();
        public ShipmentTaskDtoWithTimer SelectedItem { get; set; }

        public async Task RefreshGroupedReturnShipmentTasks()
        {
            // Stops the timers of the previous snapshot while it is still held, before the refetch
            // replaces it.
            StopTimers();
            var tasks = await FarmRequests.GetShipmentTasks(_warehouse, WarehouseOpsType.Returns, false, SelectedThingsState);
            // Tasks are sorted by slot start before grouping; a slotless task has a null start,
            // which sorts first, and all such tasks share the No Slot key.
            GroupedReturnShipmentTasks = (tasks ?? new List<Egg.Wire.Domain.Fulfillment.ShipmentTaskDto>())
                .OrderBy(t => t.DeliverySlot?.StartTime)
                .Select(t => new ShipmentTaskDtoWithTimer(t))
                .ObservableCollectionFromGroupBy(t => ShipmentOpsManager.SlotName(t.DeliverySlot));
        }

        public void InitializeShipmentGroupFilter()
        {
            _unfilteredShipmentTasks = GroupedReturnShipmentTasks;
            AvailableShipmentGroupFilters = ShipmentOpsVm.GroupFilters(_unfilteredShipmentTasks.SelectMany(g => g));
            SelectedShipmentGroupFilter = ShipmentOpsVm.AllShipmentGroups;
            FilterShipmentTasks();
        }

        public void FilterShipmentTasks()
        {
            // The identity selector fits because these groups hold the timer tasks themselves; for
            // All Groups the snapshot instance itself is shown.
            GroupedReturnShipmentTasks = ShipmentOpsVm.InShipmentGroup(_unfilteredShipmentTasks, SelectedShipmentGroupFilter, t => t);
            NoItemsToShow = !GroupedReturnShipmentTasks.Any(g => g.Count > 0);
        }

        public void StopTimers()
        {
            // This also covers the shown tasks, since filtered groups hold the same task objects
            // as the snapshot.
            foreach (var task in _unfilteredShipmentTasks.SelectMany(g => g))
                task.StopTimer();
        }
    }
}
