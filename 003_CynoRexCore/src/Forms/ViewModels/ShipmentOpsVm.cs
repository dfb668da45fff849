using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CynoRex.Core.Annotations;
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Inventory;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// One list of shipment tasks (a tab, or a page of its own): the tasks its page hands in,
    /// narrowed to one shipment group if the user picks one, with a countdown on 15-minute
    /// deliveries.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ShipmentOpsVm : BaseVm
    {
        public const string AllShipmentGroups = "All Groups";

        private readonly Action _onShipmentTasksFiltered;
        private ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer>>> _unfilteredShipmentTasks = new();

        public ShipmentOpsVm(Action onShipmentTasksFiltered)
        {
            _onShipmentTasksFiltered = onShipmentTasksFiltered;
        }

        public ThingState ThingsState { get; set; }
        public bool IsLoading { get; set; }
        public bool IsRefreshing { get; set; }
        public bool NoItemsToShow { get; set; }
        public Command RefreshCommand { get; set; }
        public bool ShowEmployeePerformance { get; set; } = true;
        public EmployeePerformanceTrackingVm PerformanceTrackingVm { get; } = new();

        public List<string> AvailableShipmentGroupFilters { get; set; } = new() { AllShipmentGroups };
        public string SelectedShipmentGroupFilter { get; set; } = AllShipmentGroups;

        public ObservableCollection<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer>>> GroupedShipmentTasks { get; set; } = new();
        public KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer> SelectedItem { get; set; }

        /// <summary>
        /// Offers the shipment groups of the tasks just handed in, and shows them all.
        /// </summary>
        public void InitializeShipmentGroupFilter()
        {
            _unfilteredShipmentTasks = GroupedShipmentTasks;
            AvailableShipmentGroupFilters = GroupFilters(Tasks(_unfilteredShipmentTasks));
            SelectedShipmentGroupFilter = AllShipmentGroups;
            FilterShipmentTasks();
        }

        public void FilterShipmentTasks()
        {
            GroupedShipmentTasks = InShipmentGroup(_unfilteredShipmentTasks, SelectedShipmentGroupFilter, t => t.Value);
            NoItemsToShow = !Tasks(GroupedShipmentTasks).Any();
            _onShipmentTasksFiltered();
        }

        /// <summary>
        /// A list handed in ends a pull to refresh.
        /// </summary>
        [UsedImplicitly]
        private void OnGroupedShipmentTasksChanged() => IsRefreshing = false;

        /// <summary>
        /// Starts the countdowns of the tasks shown, which may have been handed in just now.
        /// </summary>
        public void StartTimers()
        {
            foreach (var task in Tasks(GroupedShipmentTasks))
                task.StartTimer();
        }

        public void StopTimers()
        {
            foreach (var task in Tasks(_unfilteredShipmentTasks).Concat(Tasks(GroupedShipmentTasks)))
                task.StopTimer();
        }

        /// <summary>
        /// The shipment groups to offer for the given tasks: all groups, then each group once.
        /// </summary>
        public static List<string> GroupFilters(IEnumerable<ShipmentTaskDtoWithTimer> tasks) =>
            new[] { AllShipmentGroups }.Concat(tasks.Select(t => t.ShipmentGroupColorLongDescriptor).Distinct().OrderBy(g => g)).ToList();

        /// <summary>
        /// The tasks of one shipment group (all of them for none or "All Groups"), leaving out the
        /// slots that keep none.
        /// </summary>
        public static ObservableCollection<ObservableGrouping<string, T>> InShipmentGroup<T>(
            ObservableCollection<ObservableGrouping<string, T>> groups, string group, Func<T, ShipmentTaskDtoWithTimer> task) =>
            group == null || group == AllShipmentGroups
                ? groups
                : new ObservableCollection<ObservableGrouping<string, T>>(groups
                    .Select(g => new ObservableGrouping<string, T>(g.Key, g.Where(t => task(t).ShipmentGroupColorLongDescriptor == group)))
                    .Where(g => g.Count > 0));

        private static IEnumerable<ShipmentTaskDtoWithTimer> Tasks(
            IEnumerable<ObservableGrouping<string, KeyValuePair<WarehouseOpsType, ShipmentTaskDtoWithTimer>>> groups) =>
            groups.SelectMany(g => g).Select(t => t.Value);
    }
}
