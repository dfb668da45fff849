/*
 * Shows picking or basket clean-up shipment tasks across four tabs (all, rack, freezer,
 * perishables), all fed from one ShipmentOpsManager. Each time the page appears, it shows a
 * loading state and releases any shipment still locked from an earlier visit. It then fetches the
 * task lists for the chosen mode and gives every tab the same item state and refresh command.
 * ResetVmData copies the manager's grouped lists into the tab view models. In fifteen-minute mode
 * it also starts per-task countdowns, which StopAllTimers halts before each refresh and whenever
 * the page disappears.
 */
using System;
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Forms.DataModels;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CynoRex.Core.Pages
{
	public partial class ShipmentOpsArfspTabbedPage : TabbedPage
    {
        /// <summary>
        /// Shared by all four tabs: it is also the BindingContext, and its fetch methods fill the
        /// grouped lists that ResetVmData reads.
        /// </summary>
        private readonly ShipmentOpsManager _shipmentsManager;
        private readonly WarehouseOpsType _type;
        /// <summary>
        /// Picks the fifteen-minute title and fetch filter, and is the only mode in which tab
        /// countdown timers are started or stopped.
        /// </summary>
        private readonly bool _fifteenMinuteShipmentsOnly;
        private readonly WarehouseDtoForWhOps _warehouse;

        /// <summary>
        /// Expression-bodied, so each access builds a new FarmRequests from the app's current
        /// client and requester.
        /// </summary>
        private FarmRequests FarmRequests => new FarmRequests(
            App.Current.State.EggFarmClient, App.Current.ApiRequester);

        public ShipmentOpsArfspTabbedPage(WarehouseOpsType type, WarehouseDtoForWhOps warehouse, bool fifteenMinuteShipmentsOnly = false)
		{
			InitializeComponent();

			_type = type;
            _warehouse = warehouse;
            _fifteenMinuteShipmentsOnly = fifteenMinuteShipmentsOnly;
            BindingContext = _shipmentsManager = new ShipmentOpsManager(warehouse);

            // Records the title of the tab selected at start, and the handler below keeps it
            // current as the user switches tabs.
            App.Current.SelectedTabTitle = CurrentPage.Title;
            CurrentPageChanged += (sender, e) => App.Current.SelectedTabTitle = CurrentPage.Title;
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // initialize to waiting/loading state
            AllPage.Vm.IsLoading = RackPage.Vm.IsLoading = FreezerPage.Vm.IsLoading = PerishablesPage.Vm.IsLoading = true;

            // this is set if you're already picking a shipment, and you navigate away and come back;
            (App.Current.LockedShipmentId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedShipment(
                App.Current.LockedShipmentId, App.Current.LockedThingsState, _warehouse);

            // Only picking and basket clean-up are handled; any other type throws.
            switch (_type)
            {
                case WarehouseOpsType.OrderPicking:
                    Title = _fifteenMinuteShipmentsOnly
                        ? "15 Min Picking Tasks"
                        : "Tasks for Picking";

                    await _shipmentsManager.FetchShipmentTasksForPickings(_fifteenMinuteShipmentsOnly);

                    // Picking tabs show items held on shelves; the clean-up branch below gives the
                    // same four tabs a different state.
                    AllPage.Vm.ThingsState = RackPage.Vm.ThingsState =
                    FreezerPage.Vm.ThingsState = PerishablesPage.Vm.ThingsState = Egg.Shared.Domain.Inventory.ThingState.HeldInShelf;

                    // The refresh stops running countdowns before refetching, then ResetVmData
                    // rebuilds the lists and, in fifteen-minute mode, starts new timers on them.
                    AllPage.Vm.RefreshCommand = RackPage.Vm.RefreshCommand =
                        FreezerPage.Vm.RefreshCommand = PerishablesPage.Vm.RefreshCommand =
                        new Command(async () =>
                        {
                            StopAllTimers();
                            await _shipmentsManager.FetchShipmentTasksForPickings(_fifteenMinuteShipmentsOnly);
                            ResetVmData();
                        });
                    break;

                case WarehouseOpsType.CleanUpBasket:
                    Title = "Tasks for Clean up";

                    // Same as picking ops, except the pages are different
                    await _shipmentsManager.FetchShipmentTasksForBasketCleanup();

                    AllPage.Vm.ThingsState = RackPage.Vm.ThingsState = FreezerPage.Vm.ThingsState =
                        PerishablesPage.Vm.ThingsState = Egg.Shared.Domain.Inventory.ThingState.BanishedFromBasket;

                    AllPage.Vm.RefreshCommand = RackPage.Vm.RefreshCommand = FreezerPage.Vm.RefreshCommand =
                        PerishablesPage.Vm.RefreshCommand = new Command(async () =>
                        {
                            StopAllTimers();
                            await _shipmentsManager.FetchShipmentTasksForBasketCleanup();
                            ResetVmData();
                        });
                    break;

                default:
                    throw new InvalidOperationException("ARFSP Tabbed Page used for tasks other than picking/export.");
            }

            // Runs once after either branch's first fetch; later updates go through the refresh
            // commands.
            ResetVmData();

            // turn off the waiting/loading overlay
            AllPage.Vm.IsLoading = RackPage.Vm.IsLoading = FreezerPage.Vm.IsLoading = PerishablesPage.Vm.IsLoading = false;            
        }

        /// <summary>
        /// Every tab's countdowns stop while the page is hidden; OnAppearing starts them again on
        /// the lists it fetches.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            StopAllTimers();
        }

        private void StopAllTimers()
        {
            // Timers are only started in fifteen-minute mode, so outside it there is nothing to
            // stop.
            if (!_fifteenMinuteShipmentsOnly)
            {
                return;
            }

            AllPage.Vm.StopTimers();
            RackPage.Vm.StopTimers();
            FreezerPage.Vm.StopTimers();
            PerishablesPage.Vm.StopTimers();
        }

        private void ResetVmData()
        {
            // Each tab gets fresh timer-wrapped groups built from its own category list in the
            // manager, replacing whatever it showed before.
            AllPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.AllGroupedShipments);
            RackPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.RackGroupedShipments);
            FreezerPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.FreezerGroupedShipments);
            PerishablesPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.PerishableGroupedShipments);

            if (_fifteenMinuteShipmentsOnly)
            {
                AllPage.Vm.StartTimers();
                RackPage.Vm.StartTimers();
                FreezerPage.Vm.StartTimers();
                PerishablesPage.Vm.StartTimers();
            }

            // Filter setup and picked-count loading run after the new lists are assigned, both on
            // first appearance and on every refresh.
            AllPage.Vm.InitializeShipmentGroupFilter();
            RackPage.Vm.InitializeShipmentGroupFilter();
            FreezerPage.Vm.InitializeShipmentGroupFilter();
            PerishablesPage.Vm.InitializeShipmentGroupFilter();

            AllPage.Vm.PerformanceTrackingVm.GetPickedThingsCountData();
            RackPage.Vm.PerformanceTrackingVm.GetPickedThingsCountData();
            FreezerPage.Vm.PerformanceTrackingVm.GetPickedThingsCountData();
            PerishablesPage.Vm.PerformanceTrackingVm.GetPickedThingsCountData();
        }
    }
}
