/*
 * Code-behind for a shelving page whose navigation and search handlers first release the product
 * lock held in app-wide state, then hand control to the view model. Vm and Warehouse are public
 * fields assigned from outside, and Vm must be set before the page appears because OnAppearing
 * resets it.
 */
using System;
using System.Collections.ObjectModel;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using Egg.Forms.Shared.Extensions;

namespace CynoRex.Core.Pages.Content {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductShelvingZonePage {
		public WarehouseDtoForWhOps Warehouse;
		public ShelvingVm Vm;
		/// <summary>
		/// Each access builds a new FarmRequests from the app's current client and requester.
		/// </summary>
		private FarmRequests FarmRequests => new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
		public ObservableCollection<ObservableGrouping<string, ProductTaskDto>> ProductTasks { get; private set; }

		public ProductShelvingZonePage() {
			InitializeComponent();
		}

		protected override async void OnAppearing() {
			base.OnAppearing();
			await Vm.Reset();
		}

		/// <summary>
		/// The returned pair replaces the app's locked variant id and lock state.
		/// </summary>
		private async System.Threading.Tasks.Task UnlockSelectedProduct() {
			var unlocked = await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, Warehouse);
			App.Current.LockedProductVariantId = unlocked.Item1;
			App.Current.LockedThingsState = unlocked.Item2;
		}
		/// <summary>
		/// The unlock is awaited first, so the view model moves only after the lock state is
		/// updated.
		/// </summary>
		protected async void OnGoForward(object source, EventArgs e) {
			await UnlockSelectedProduct();
			await Vm.GoForward();

		}

		protected async void OnGoBack(object source, EventArgs e) {
			await UnlockSelectedProduct();
			await Vm.GoBack();
		}

		protected async void OnSearch(object source, EventArgs e) {
			await UnlockSelectedProduct();
			await Vm.Search();
		}
	}
}
