/*
 * Lists shipment tasks for intra-dispatch picking or merging at one warehouse, across four tabs:
 * All, Ambient, Frozen and Perishables. The constructor uses the operation type to choose the
 * title and a shared refresh command, and creates one ShipmentOpsManager that serves as the page's
 * binding context. Each time the page appears, all tabs show loading and the shipment lock held in
 * App is released. Tasks for the operation type are fetched into the manager. Its grouped
 * collections are then wrapped and given to the matching tab, each tab's group filter is
 * initialized, and loading is cleared.
 */
using System;
using CynoRex.Core.Forms.ViewModels;
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using CynoRex.Core.Forms.DataModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
	public partial class IntraDispatchShipmentPage : TabbedPage
	{
		private readonly WarehouseDtoForWhOps _warehouse;
		private readonly ShipmentOpsManager _shipmentsManager;
		private readonly WarehouseOpsType _opsType;
		private readonly FarmRequests _farmRequests;

		public IntraDispatchShipmentPage(WarehouseDtoForWhOps warehouse, WarehouseOpsType opsType)
		{
			_warehouse = warehouse;
			_opsType = opsType;
			// Built from the app-wide client and requester; used only to release the shipment lock
			// when the page appears.
			_farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

			InitializeComponent();

			// Only picking and merging are accepted; any other type throws before the manager or
			// commands exist.
			Title = opsType switch
			{
				WarehouseOpsType.IntraDispatchPicking => "Tasks for Intra Dispatch Picking",
				WarehouseOpsType.IntraDispatchMerging => "Tasks for Intra Dispatch Merging",
				_ => throw new InvalidOperationException("Invalid Operation Type")
			};

			// A single manager is both the field and the page BindingContext; both fetch methods
			// fill its grouped collections.
			BindingContext = _shipmentsManager = new ShipmentOpsManager(_warehouse);
			// Records the first tab's title now, because CurrentPageChanged fires only on later
			// tab switches.
			App.Current.SelectedTabTitle = CurrentPage.Title;
			CurrentPageChanged += (_, _) => { App.Current.SelectedTabTitle = CurrentPage.Title; };

			var refreshCommand = opsType switch
			{
				WarehouseOpsType.IntraDispatchPicking => new Command(async () =>
					await _shipmentsManager.FetchShipmentTasksForIntraDispatchPicking()),

				WarehouseOpsType.IntraDispatchMerging => new Command(async () =>
					await _shipmentsManager.FetchShipmentTasksForIntraDispatchMerging()),

				_ => throw new InvalidOperationException("Invalid Operation Type")
			};

			// All four tabs share one Command instance, so a refresh on any tab runs the same
			// fetch.
			AllPage.Vm.RefreshCommand = AmbientPage.Vm.RefreshCommand =
				FrozenPage.Vm.RefreshCommand = PerishablesPage.Vm.RefreshCommand = refreshCommand;
		}

		private void CurrentPage_CurrentPageChanged(object sender, EventArgs e)
		{
			App.Current.SelectedTabTitle = CurrentPage.Title;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// All four loading flags are raised in one chained assignment before any await.
			AllPage.Vm.IsLoading = FrozenPage.Vm.IsLoading = AmbientPage.Vm.IsLoading = PerishablesPage.Vm.IsLoading = true;
			
			(App.Current.LockedShipmentId, App.Current.LockedThingsState) = await _farmRequests.UnlockSelectedShipment(
				App.Current.LockedShipmentId, App.Current.LockedThingsState, _warehouse);

			// The current locked shipment id and state were passed to UnlockSelectedShipment, and
			// the returned pair was written back to App before this fetch runs.
			switch (_opsType)
			{
				case WarehouseOpsType.IntraDispatchPicking:
					await _shipmentsManager.FetchShipmentTasksForIntraDispatchPicking();
					break;
				case WarehouseOpsType.IntraDispatchMerging:
					await _shipmentsManager.FetchShipmentTasksForIntraDispatchMerging();
					break;
				// Unreachable on a constructed page, since the constructor already throws for any
				// other operation type.
				default:
					throw new InvalidOperationException("Invalid Operation Type");
			}

			// These read the manager's collections after the awaited fetch, so each tab gets the
			// freshly fetched groups wrapped by ShipmentTaskDtoWithTimer.Create.
			AllPage.Vm.GroupedShipmentTasks = ShipmentTaskDtoWithTimer.Create(_shipmentsManager.AllGroupedShipments);
			FrozenPage.Vm.GroupedShipmentTasks =
				ShipmentTaskDtoWithTimer.Create(_shipmentsManager.FreezerGroupedShipments);
			AmbientPage.Vm.GroupedShipmentTasks =
				ShipmentTaskDtoWithTimer.Create(_shipmentsManager.AmbientGroupedShipments);
			PerishablesPage.Vm.GroupedShipmentTasks =
				ShipmentTaskDtoWithTimer.Create(_shipmentsManager.PerishableGroupedShipments);

			// Each filter is initialized only after its tab's GroupedShipmentTasks has been set.
			AllPage.Vm.InitializeShipmentGroupFilter();
			FrozenPage.Vm.InitializeShipmentGroupFilter();
			AmbientPage.Vm.InitializeShipmentGroupFilter();
			PerishablesPage.Vm.InitializeShipmentGroupFilter();

			// Reached only when the unlock and fetch complete without throwing; otherwise the
			// flags stay true.
			AllPage.Vm.IsLoading = FrozenPage.Vm.IsLoading = AmbientPage.Vm.IsLoading = PerishablesPage.Vm.IsLoading = false;
		}
	}
}
