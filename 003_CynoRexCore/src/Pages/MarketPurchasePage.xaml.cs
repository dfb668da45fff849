/*
 * Shows the merge-purchase shipment tasks of one warehouse across four tabs (all, frozen, ambient,
 * perishables), all fed by one ShipmentOpsManager. The constructor adds a toolbar item that opens
 * the residue products page and gives every tab the same refresh command. OnAppearing passes the
 * shipment id and state held in app state to UnlockSelectedShipment and stores what it returns,
 * reloads the tasks, updates the residue count and rebuilds each tab's list and group filter. Each
 * tab's loading flag stays set while this work runs.
 */
using System;
using System.Collections.Generic;
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Forms.DataModels;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketPurchasePage
    {
        private readonly WarehouseDtoForWhOps _warehouse;

        private readonly ShipmentOpsManager _shipmentsManager;

        private readonly FarmRequests _farmRequests;

        public MarketPurchasePage(WarehouseDtoForWhOps warehouse)
        {
            _warehouse = warehouse;
            // Built from app-wide client objects; OnAppearing uses it for the unlock call and the
            // residue count.
            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

            InitializeComponent();
            // The residue item is the first one added, and OnAppearing rewrites its text through
            // ToolbarItems[0], so it must stay at index 0.
            ToolbarItems.Add(
                new ToolbarItem(
                    "Residue",
                    null,
                    async () => await App.Current.NavigateTo(
                        new ProductOpsPage(_warehouse, WarehouseOpsType.MarketPurchaseResidue, true))));

            this.Title = "Tasks for Merge Purchases";
            // The manager must be assigned before the refresh command below is created, since that
            // command's lambda reads this field.
            this.BindingContext = _shipmentsManager = new ShipmentOpsManager(_warehouse);
            // Sets the title for the starting tab now; the handler below updates it on every later
            // tab change.
            App.Current.SelectedTabTitle = base.CurrentPage.Title;
            this.CurrentPageChanged += (_, __) => App.Current.SelectedTabTitle =
                                                      base.CurrentPage.Title;
            // One shared command means pull-to-refresh on any tab reloads the manager that feeds
            // all four tabs, and hands each tab its new list.
            this.AllPage.Vm.RefreshCommand =  // Ensure same command used by all the tabbed view pages
                this.FrozenPage.Vm.RefreshCommand =
                    this.AmbientPage.Vm.RefreshCommand =
                        this.PerishablesPage.Vm.RefreshCommand = new Command(async () =>
                        {
                            await _shipmentsManager.FetchShipmentTasksForMergePurchases();
                            this.AllPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.AllGroupedShipments);
                            this.FrozenPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.FreezerGroupedShipments);
                            this.AmbientPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.AmbientGroupedShipments);
                            this.PerishablesPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.PerishableGroupedShipments);
                        });
        }

        /// <summary>
        /// Runs each time the page shows, so coming back from the residue page reloads the tasks
        /// and recounts the residue.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Set on all four tabs before the first await, so every tab shows loading while the
            // requests run.
            this.AllPage.Vm.IsLoading =
                this.FrozenPage.Vm.IsLoading =
                    this.AmbientPage.Vm.IsLoading =
                        this.PerishablesPage.Vm.IsLoading = true;

            Analytics.TrackEvent(
                "MarketPurchasePage_OnAppearing",
                new Dictionary<string, string>
                    {
                        { "OpsType", "Market Purchase" },
                        { "Warehouse Id", _warehouse.Id.ToString() }
                    });

            (App.Current.LockedShipmentId, App.Current.LockedThingsState) = await _farmRequests.UnlockSelectedShipment(App.Current.LockedShipmentId, App.Current.LockedThingsState, this._warehouse);

            await _shipmentsManager.FetchShipmentTasksForMergePurchases();
            // The residue count is the number of product tasks in the AvailableInPurchaseShelf
            // state; for example, 7 tasks gives the label "Residue (7)".
            var productTasks = await _farmRequests.GetProductTasks(
                _warehouse,
                ThingState.AvailableInPurchaseShelf,
                false,
                whOpsTypeDisplayName: "Fetching Residue Count");
            ToolbarItems[0].Text = $"Residue ({productTasks.Count})";

            // Each tab gets its own manager group, wrapped the same way as in the shared refresh
            // command.
            this.AllPage.Vm.GroupedShipmentTasks =
                ShipmentTaskDtoWithTimer.Create(_shipmentsManager.AllGroupedShipments);
            this.FrozenPage.Vm.GroupedShipmentTasks =
                ShipmentTaskDtoWithTimer.Create(_shipmentsManager.FreezerGroupedShipments);
            this.AmbientPage.Vm.GroupedShipmentTasks =
                ShipmentTaskDtoWithTimer.Create(_shipmentsManager.AmbientGroupedShipments);
            this.PerishablesPage.Vm.GroupedShipmentTasks =
                ShipmentTaskDtoWithTimer.Create(_shipmentsManager.PerishableGroupedShipments);

            // Filters are set up only after the lists are assigned, and only here, not on refresh.
            this.AllPage.Vm.InitializeShipmentGroupFilter();
            this.FrozenPage.Vm.InitializeShipmentGroupFilter();
            this.AmbientPage.Vm.InitializeShipmentGroupFilter();
            this.PerishablesPage.Vm.InitializeShipmentGroupFilter();

            // Cleared only after every list and filter is in place.
            this.AllPage.Vm.IsLoading =
                this.FrozenPage.Vm.IsLoading =
                    this.AmbientPage.Vm.IsLoading =
                        this.PerishablesPage.Vm.IsLoading = false;
        }
    }
}
