/*
 * Shows a warehouse's return-shipment tasks in a page bound to a ReturnsVm, built from the
 * warehouse and thing state passed in. Each time the page appears, it logs an analytics event and
 * releases the shipment lock recorded on App.Current. It then reloads the grouped tasks and
 * reapplies the group filter while the loading flag is set. Tapping a task opens an operations
 * page for the selected item without locking it, and changing the picker re-filters the list.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using CynoRex.Core.Forms.ViewModels;
using Xamarin.Forms;
using Egg.Shared.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Forms.Shared.DataModels;

namespace CynoRex.Core.Pages {
	public partial class ReturnsPage : ContentPage {
        /// <summary>
        /// A new FarmRequests is built on each access from the app's current client and requester.
        /// </summary>
        Requests.FarmRequests FarmRequests => new Requests.FarmRequests(
            App.Current.State.EggFarmClient, 
            App.Current.ApiRequester);
        private readonly WarehouseDtoForWhOps _warehouse;

        ReturnsVm _vm;
        public ReturnsVm Vm {
			get { return _vm; }
			set {
				// Assigning an equal view model returns early, so no change notification fires.
				if (object.Equals(_vm, value))
					return;
				_vm = value;
				OnPropertyChanged("Vm");
			}
		}

        public ReturnsPage(WarehouseDtoForWhOps warehouse, Egg.Shared.Domain.Inventory.ThingState thingState) {
            _warehouse = warehouse;
            InitializeComponent();
            BindingContext = Vm = new ReturnsVm(thingState, warehouse);
            Vm.InitializeShipmentGroupFilter();
        }

        protected override async void OnAppearing() {
            base.OnAppearing();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(
                $"{nameof(ShipmentOpsPage)}_{nameof(OnAppearing)}",
                new Dictionary<string, string> {
                    ["OpsType"] = WarehouseOpsType.Returns.ToString(),
                    ["Warehouse Id"] = _warehouse.Id.ToString(),
                });

            (App.Current.LockedShipmentId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedShipment(
                App.Current.LockedShipmentId,
                App.Current.LockedThingsState,
                _warehouse);

            // IsLoading stays true from before the refresh until filtering ends.
            Vm.IsLoading = true;
            Title = "Tasks for Returns";
            await Vm.RefreshGroupedReturnShipmentTasks();
            // The filter is set up again after the refresh and before filtering.
            Vm.InitializeShipmentGroupFilter();
            Vm.FilterShipmentTasks();
            Vm.IsLoading = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Timers are stopped whenever the page is hidden.
            Vm.StopTimers();
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e) {
            await App.Current.NavigateTo(
                new CynoRex.Core.Pages.Content.HomogenousThingsOpsPage(
                    _warehouse,
                    Vm.SelectedItem,
                    Vm.SelectedThingsState,
                    lockShipment: false, 
                    unlockShipment: false));
        }

        void Picker_SelectedIndexChanged(object sender, EventArgs e) {
            Vm.FilterShipmentTasks();
        }
    }
}
