/*
 * Shows a tabbed page for one cross-dock action at one warehouse, with three tabs: vendor orders,
 * rebalancing and return items. Each tab gets its own view model, built from the same warehouse
 * and action. Each time the page appears, the three view models are reset one after another. Each
 * tab's refresh command is then replaced with one that reruns only that tab's reset.
 */
using System;
using CynoRex.Core.Forms.ViewModels;
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using CynoRex.Core.Forms.DataModels;
using Egg.Wire.Domain.Fulfillment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
	public partial class CrossDockPotPage : TabbedPage
	{
		private readonly CrossDockVendorVm _crossDockVendorVm;
		private readonly CrossDockWarehouseForRebalanceVm _crossDockWarehouseForRebalanceVm;
		private readonly CrossDockWarehouseForReturnItemsVm _crossDockWarehouseForReturnItemsVm;
		private readonly WarehouseDtoForWhOps _warehouse;
		private readonly CrossDockAction _crossDockAction;

		public CrossDockPotPage(CrossDockAction crossDockAction, WarehouseDtoForWhOps warehouse)
		{
			_warehouse = warehouse;
			_crossDockAction = crossDockAction;

			InitializeComponent();

			_crossDockVendorVm = new CrossDockVendorVm(warehouse, crossDockAction);
			_crossDockWarehouseForRebalanceVm = new CrossDockWarehouseForRebalanceVm(warehouse, crossDockAction);
			_crossDockWarehouseForReturnItemsVm = new CrossDockWarehouseForReturnItemsVm(warehouse, crossDockAction);

			// The tab controls exist only after InitializeComponent, and each tab gets one view
			// model instance as both its BindingContext and its Vm.
			VendorOrder.BindingContext = VendorOrder.Vm = _crossDockVendorVm;
			Rebalancing.BindingContext = Rebalancing.Vm = _crossDockWarehouseForRebalanceVm;
			ReturnItems.BindingContext = ReturnItems.Vm = _crossDockWarehouseForReturnItemsVm;

			CurrentPageChanged += (_, _) => { App.Current.SelectedTabTitle = CurrentPage.Title; };

			// Only Dispatch and Receive give a title; any other action throws here, after the view
			// models and tab handler are already set up.
			Title = crossDockAction switch
			{
				CrossDockAction.Dispatch => "Cross Dock Dispatch",
				CrossDockAction.Receive => "Cross Dock Receive",
				_ => throw new InvalidOperationException("Invalid use of CrossDockPotPage")
			};
			
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// The three resets are awaited one after another, and the refresh commands are
			// installed only after all of them finish.
			await _crossDockVendorVm.Reset();
			await _crossDockWarehouseForRebalanceVm.Reset();
			await _crossDockWarehouseForReturnItemsVm.Reset();

			VendorOrder.Vm.RefreshCommand = new Command(async () => await _crossDockVendorVm.Reset());
			Rebalancing.Vm.RefreshCommand = new Command(async () => await _crossDockWarehouseForRebalanceVm.Reset());
			ReturnItems.Vm.RefreshCommand = new Command(async () => await _crossDockWarehouseForReturnItemsVm.Reset());
		}

	}
}
