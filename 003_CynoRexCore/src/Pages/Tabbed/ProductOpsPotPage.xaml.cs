/*
 * Shows product operation tasks for one warehouse in four tabs (all, ambient, frozen,
 * perishables), all fed by one parent view model. The constructor builds the parent and the four
 * tab view models from the same arguments. Each time the page appears, it sends the unlock request
 * and stores the returned lock state on the app. It then resets the parent and copies the parent's
 * four task lists into the matching tabs. The tabs also share one refresh command that repeats the
 * reset and the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Tabbed
{
	public partial class ProductOpsPotPage : TabbedPage
	{
		/// <summary>
		/// Operation types that make the view models' contextual-location flag true; any other
		/// type, or no type, gives false.
		/// </summary>
		static HashSet<MarketPurchaseOpsType> marketPurchaseOpsTypesWithContextualLocation = new HashSet<MarketPurchaseOpsType>
		{
			MarketPurchaseOpsType.InPurchaseShelf,
			MarketPurchaseOpsType.PurchasedResidue
		};
		private readonly ProductOpsVm _vm;
		private readonly WarehouseDtoForWhOps _warehouse;
		private readonly FarmRequests _farmRequests;

		public ProductOpsPotPage(WarehouseDtoForWhOps warehouse,
			Egg.Forms.Shared.DataModels.WarehouseOpsType opsType,
			MarketPurchaseOpsType? marketPurchaseOpsType = null)
		{
			_warehouse = warehouse;
			_farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
			InitializeComponent();
			// Only this parent view model is ever reset; the tab view models just receive its
			// lists. For example, InPurchaseShelf passes true here and a null type passes false.
			BindingContext = _vm = new ProductOpsVm(warehouse,
				opsType,
				marketPurchaseOpsType.HasValue && marketPurchaseOpsTypesWithContextualLocation.Contains(marketPurchaseOpsType.Value),
				marketPurchaseOpsType: marketPurchaseOpsType);
			AllPage.BindingContext = AllPage.Vm = new ProductOpsVm(warehouse,
				opsType,
				marketPurchaseOpsType.HasValue && marketPurchaseOpsTypesWithContextualLocation.Contains(marketPurchaseOpsType.Value),
				marketPurchaseOpsType: marketPurchaseOpsType);
			AmbientPage.BindingContext = AmbientPage.Vm = new ProductOpsVm(warehouse,
				opsType,
				marketPurchaseOpsType.HasValue && marketPurchaseOpsTypesWithContextualLocation.Contains(marketPurchaseOpsType.Value),
				marketPurchaseOpsType: marketPurchaseOpsType);
			FrozenPage.BindingContext = FrozenPage.Vm = new ProductOpsVm(warehouse,
				opsType,
				marketPurchaseOpsType.HasValue && marketPurchaseOpsTypesWithContextualLocation.Contains(marketPurchaseOpsType.Value),
				marketPurchaseOpsType: marketPurchaseOpsType);
			PerishablesPage.BindingContext = PerishablesPage.Vm = new ProductOpsVm(warehouse,
				opsType,
				marketPurchaseOpsType.HasValue && marketPurchaseOpsTypesWithContextualLocation.Contains(marketPurchaseOpsType.Value),
				marketPurchaseOpsType: marketPurchaseOpsType);

			// Keeps the app's record of the selected tab title current as the user switches tabs.
			CurrentPageChanged += (s, e) => App.Current.SelectedTabTitle = CurrentPage.Title;
			// Only market purchase operations get a page title; every other type gets an empty
			// one.
			Title = opsType == Egg.Forms.Shared.DataModels.WarehouseOpsType.MarketPurchase ? "Market Purchase" : string.Empty;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			(App.Current.LockedProductVariantId, App.Current.LockedThingsState) = await _farmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, _warehouse);
			await _vm.Reset();
			// A single Command instance is shared, so refreshing any tab resets the parent once
			// and reassigns the lists of all four tabs.
			AmbientPage.Vm.RefreshCommand = AllPage.Vm.RefreshCommand =
				FrozenPage.Vm.RefreshCommand = PerishablesPage.Vm.RefreshCommand = new Command(async () =>
				{
					await _vm.Reset();
					(AllPage.Vm.ProductTasks, AmbientPage.Vm.ProductTasks, FrozenPage.Vm.ProductTasks, PerishablesPage.Vm.ProductTasks) =
						(_vm.AllProductTasks, _vm.AmbientProductTasks, _vm.FrozenProductTasks, _vm.PerishableProductTasks);
				});
			// Task lists are reassigned after each reset, here and on a refresh, because the parent
			// view model produces new collections; tabs assigned earlier would keep showing stale tasks.
			AllPage.Vm.ProductTasks = _vm.AllProductTasks;
			AmbientPage.Vm.ProductTasks = _vm.AmbientProductTasks;
			FrozenPage.Vm.ProductTasks = _vm.FrozenProductTasks;
			PerishablesPage.Vm.ProductTasks = _vm.PerishableProductTasks;
		}
	}
}
