/*
 * Shows a vendor's cross-docked orders through a view model that is bound as the context, reset
 * each time the page appears and cleared when it disappears.
 */
using Acr.UserDialogs;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CrossDockedEntitiesPage : ContentPage
	{
		readonly CrossDockedEntitiesVm _vm;

		public CrossDockedEntitiesPage(
			WarehouseDtoForWhOps crossdockedAtWarehouse,
			WarehouseDtoForWhOps sourcingWarehouse,
			VendorDto vendor,
			CrossDockAction CrossDockAction)
		{
			InitializeComponent();
			BindingContext = _vm = new CrossDockedEntitiesVm(
				crossdockedAtWarehouse,
				sourcingWarehouse,
				vendor,
				CrossDockAction);

			// The vendor must not be null, because its Name is read here to build the title.
			Title = $"{vendor.Name} - Cross Docked Orders";
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, so returning to the page reloads the view model's data.
			await _vm.Reset();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			_vm.Clear();
		}

		protected async void OnSearch(object sender, EventArgs e)
		{
			await _vm.Search();
		}
	}
}
