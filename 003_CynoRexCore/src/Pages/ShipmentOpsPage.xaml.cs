/*
 * Lists one warehouse's shipment tasks for a single operations type and opens the matching
 * operation page when a task is tapped. OnAppearing does work only when the app is in non-tabbed
 * mode. It releases any shipment left locked, then fetches that type's tasks through the shared
 * ShipmentOpsManager and wraps them in the view model. It also installs a refresh command that
 * repeats the same fetch. Tapping a task picks a thing-state mask and lock/unlock flags from the
 * selected group's key, then navigates to either a report page or the homogeneous things page.
 */
using Acr.UserDialogs;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Net;
using CynoRex.Core.Forms.Converters;
using CynoRex.Core.Forms.DataModels;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Pages.Content;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShipmentOpsPage : ContentPage
    {
        /// <summary>
        /// The warehouse is sent with the unlock request and the residue query, and passed to every
        /// page opened from a tap.
        /// </summary>
        private readonly WarehouseDtoForWhOps _warehouse;
        /// <summary>
        /// The tab constructor leaves this null, so that constructor cannot be used when the app is
        /// in non-tabbed mode, because OnAppearing would throw.
        /// </summary>
        private readonly WarehouseOpsType? _opsType;
        /// <summary>
        /// Label for the optional toolbar item; the Returns case reuses it as the prefix of the
        /// residue count.
        /// </summary>
        private readonly string _staticOptionText;

        /// <summary>
        /// A new FarmRequests is built on every access from the client and requester current at
        /// that moment, so nothing is cached between calls.
        /// </summary>
        private FarmRequests FarmRequests => new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

        ShipmentOpsVm _vm;
        public ShipmentOpsVm Vm
        {
            get => _vm;
            set
            {
                // Assigning the same instance again returns early and raises no PropertyChanged.
                if (object.Equals(_vm, value))
                    return;

                _vm = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The parameterless form takes its warehouse from the app-wide state.
        /// </summary>
        public ShipmentOpsPage() : this(App.Current.State.Warehouse) { }

        // Tab Page
        public ShipmentOpsPage(WarehouseDtoForWhOps warehouse)
        {
            _warehouse = warehouse;

            InitializeComponent();

            // The binding context and Vm are the same new view model; the action it receives does
            // nothing.
            BindingContext = Vm = new ShipmentOpsVm(() => { });
        }

        // Non-Tab Page
        public ShipmentOpsPage(WarehouseDtoForWhOps warehouse, WarehouseOpsType? opsType, string staticOptionText = null, Action staticOptionAction = null)
        {
            _warehouse = warehouse;
            _opsType = opsType;
            _staticOptionText = staticOptionText;
            InitializeComponent();

            // The toolbar item is added only when both a label and an action are given; otherwise
            // Returns finds no item to relabel.
            if (!string.IsNullOrEmpty(_staticOptionText) && staticOptionAction != null)
                ToolbarItems.Add(new ToolbarItem(_staticOptionText, null, staticOptionAction));

            BindingContext = Vm = new ShipmentOpsVm(() => { });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            // If this is the non-tabbed version of this page, fetch only that type's tasks
            if (App.Current.IsNonTabbedPage)
            {
                // In non-tabbed mode a type is required, since the switch below decides every
                // fetch from it.
                if (_opsType == null)
                    throw new InvalidOperationException("Non Tabbed Shipment Ops Page used without specifying OpsType");

                Analytics.TrackEvent("ShipmentOpsPage_OnAppearing", new Dictionary<string, string>
                {
                    { "OpsType", _opsType?.ToString() },
                    { "Warehouse Id", _warehouse.Id.ToString() }
                });

                // To cater to the situation where the user hit back button soon after scan and without successful packing
                (App.Current.LockedShipmentId, App.Current.LockedThingsState) = 
                    await FarmRequests.UnlockSelectedShipment(App.Current.LockedShipmentId, App.Current.LockedThingsState, _warehouse);

                // The unlock call above runs before loading is flagged, and its returned pair
                // overwrites the app-wide locked id and state, so later visits start from the
                // cleared values.
                Vm.IsLoading = true;

                // Each case follows the same steps: set the title, await the type-specific fetch,
                // rebuild GroupedShipmentTasks from AllGroupedShipments, then assign a
                // RefreshCommand that repeats the fetch and rebuild.
                switch (_opsType)
                {
                    case WarehouseOpsType.Console:
                        Title = "All Tasks";
                        await App.Current.ShipmentOpsManager.FetchAllTypesOfShipments();
                        Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        // The command is replaced on every appearance, so a refresh always uses
                        // the type set at construction.
                        Vm.RefreshCommand = new Command(async () =>
                        {
                            await App.Current.ShipmentOpsManager.FetchAllTypesOfShipments();
                            Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        });
                        break;
                    case WarehouseOpsType.MergePurchase:
                        Title = "Tasks for Merge Purchases";
                        await App.Current.ShipmentOpsManager.FetchShipmentTasksForMergePurchases();
                        Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        Vm.RefreshCommand = new Command(async () =>
                        {
                            await App.Current.ShipmentOpsManager.FetchShipmentTasksForMergePurchases();
                            Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        });
                        break;
                    case WarehouseOpsType.IntraDispatchPicking:
                        Title = "Tasks for Intra Dispatch Picking";
                        await App.Current.ShipmentOpsManager.FetchShipmentTasksForIntraDispatchPicking();
                        Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        Vm.RefreshCommand = new Command(async () =>
                        {
                            await App.Current.ShipmentOpsManager.FetchShipmentTasksForIntraDispatchPicking();
                            Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        });
                        break;
                    case WarehouseOpsType.IntraDispatchMerging:
                        Title = "Tasks for Intra Dispatch Merging";
                        await App.Current.ShipmentOpsManager.FetchShipmentTasksForIntraDispatchMerging();
                        Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        Vm.RefreshCommand = new Command(async () =>
                        {
                            await App.Current.ShipmentOpsManager.FetchShipmentTasksForIntraDispatchMerging();
                            Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        });
                        break;
                    case WarehouseOpsType.Returns:
                        Title = "Tasks for Returns";
                        await App.Current.ShipmentOpsManager.FetchShipmentTasksForReturns();
                        Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);

                        // Besides its tasks, Returns asks for products whose things are in
                        // InReturnZoneNeverAssigned at this warehouse; the requester shows a
                        // loading and retry dialog while it waits.
                        var residueProducts = await App.Current.ApiRequester.GetWithLoadingAndRetryDialog<IList<ProductTaskDto>>(
                            App.Current.State.EggFarmClient,
                            "Loading Residue Items",
                            new ApiPathBuilder("api/WarehouseOps/GetProductsWithThingsInState").WithQueryParameter("stateStr", ThingState.InReturnZoneNeverAssigned)
                                                                                               .WithQueryParameter("warehouseId", _warehouse.Id)
                                                                                               .ToString());

                        // A null reply is treated as an empty list, so the count shown below
                        // becomes 0 instead of failing.
                        residueProducts = residueProducts ?? new List<ProductTaskDto>();

                        if (ToolbarItems != null && ToolbarItems.Count > 0)
                        {
                            // For example, a label "Residue" and 3 products give "Residue (3)";
                            // only the first toolbar item is changed.
                            ToolbarItems[0].Text = _staticOptionText + " (" + residueProducts.Count + ")";
                            ToolbarItems[0].IconImageSource = "Residue_100.png";
                        }

                        Vm.RefreshCommand = new Command(async () =>
                        {
                            await App.Current.ShipmentOpsManager.FetchShipmentTasksForReturns();
                            Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        });
                        break;
                    case WarehouseOpsType.OpsFor15MinDeliveries:
                        Title = "15 Min Ops";
                        await App.Current.ShipmentOpsManager.FetchOutstanding15MinuteDeliveryShipments();
                        Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                        // The timers start only after the new task groups are in place.
                        Vm.StartTimers();
                        Vm.RefreshCommand = new Command(async () =>
                        {
                            // The timers are stopped before the refetch and started again once the
                            // rebuilt groups are assigned.
                            Vm.StopTimers();
                            await App.Current.ShipmentOpsManager.FetchOutstanding15MinuteDeliveryShipments();
                            Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(App.Current.ShipmentOpsManager.AllGroupedShipments);
                            Vm.StartTimers();
                        });
                        break;
                    // Any type not handled above throws here, including OrderPicking and
                    // CleanUpBasket, even though OnItemTapped has cases for both.
                    default:
                        throw new InvalidOperationException("Non Tabbed Shipment Ops Page used for tasks other than Console/MergePurchases/Returns.");
                }
                // The filter is built after the tasks are assigned, and loading is cleared only
                // after that.
                Vm.InitializeShipmentGroupFilter();
                Vm.IsLoading = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The timers started for 15-minute deliveries are stopped whenever the page leaves the
            // screen.
            Vm.StopTimers();
        }

        /// <summary>
        /// The tapped task comes from Vm.SelectedItem rather than from the event arguments, so the
        /// list's selection binding must already have updated it.
        /// </summary>
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Defaults
            var lockShipment = false;
            var unlockShipment = false;
            var reportShipment = false;

            // A key with no case leaves all three flags false and ThingsState holding its previous
            // value, so the things page opens with the last mask used.
            switch (Vm.SelectedItem.Key)
            {
                case WarehouseOpsType.OrderPicking:
                    // Order picking combines three states into one mask and sets unlock without
                    // lock.
                    Vm.ThingsState = ThingState.HeldInShelfForLocal
                        | ThingState.HeldInImportOverflowZone
                        | ThingState.InIntraDispatchReceiveZone;
                    unlockShipment = true;
                    break;
                case WarehouseOpsType.MergePurchase:
                    lockShipment = false;
                    Vm.ThingsState = ThingState.HeldInPurchaseShelfForLocal
                        | ThingState.HeldInPurchaseShelfForIntraDispatch;
                    unlockShipment = true;
                    break;
                case WarehouseOpsType.IntraDispatchPicking:
                    lockShipment = false;
                    Vm.ThingsState = ThingState.HeldInShelfForIntraDispatch;
                    unlockShipment = true;
                    break;
                case WarehouseOpsType.IntraDispatchMerging:
                    lockShipment = true;
                    Vm.ThingsState = ThingState.InIntraDispatchReceiveZone;
                    unlockShipment = true;
                    break;
                case WarehouseOpsType.Returns:
                    // Returns locks the shipment but does not set unlock.
                    lockShipment = true;
                    Vm.ThingsState = ThingState.InReturnZonePreviouslyAssigned;
                    break;
                case WarehouseOpsType.OpsFor15MinDeliveries:
                    // A prepared 15-minute shipment goes to the report page with InBasket and
                    // neither lock nor unlock; an unprepared one is locked, unlocked and picked
                    // from the local shelf.
                    if (Vm.SelectedItem.Value.IsPrepared)
                    {
                        reportShipment = true;
                        Vm.ThingsState = ThingState.InBasket;
                    }
                    else
                    {
                        lockShipment = true;
                        Vm.ThingsState = ThingState.HeldInShelfForLocal;
                        unlockShipment = true;
                    }
                    break;
                case WarehouseOpsType.CleanUpBasket:
                    // Basket clean-up locks and unlocks the shipment and targets things banished
                    // from the basket.
                    lockShipment = true;
                    Vm.ThingsState = ThingState.BanishedFromBasket;
                    unlockShipment = true;
                    break;
            }

            // Only a prepared 15-minute shipment sets this, so every other tap opens
            // HomogenousThingsOpsPage.
            if (reportShipment)
            {
                await App.Current.NavigateTo(new ReportShipmentActionPage(new HomogeneousThingsOpsVm(_warehouse, Vm.SelectedItem.Value, Vm.ThingsState, lockShipment, unlockShipment)));
            }
            else
            {
                await App.Current.NavigateTo(new HomogenousThingsOpsPage(_warehouse, Vm.SelectedItem.Value, Vm.ThingsState, lockShipment, unlockShipment));
            }
        }

        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the picker reapplies the view model's filter to the tasks already loaded,
            // with no new fetch.
            Vm.FilterShipmentTasks();
        }
    }
}
