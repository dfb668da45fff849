/*
 * Shows a shipment task's grouped homogeneous thing collections through a view model, and times
 * the task while the page is visible. On appearing it loads picked-thing count data, then locks
 * the task and fetches the collections. If none remain, it closes itself and shows a completion
 * toast. Otherwise it starts the task timer, which stops when the page disappears. Selecting a
 * collection opens a page for reporting it as sent to the dispatcher.
 */
using Acr.UserDialogs;
using CynoRex.Core.Forms.DataModels;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;

using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace CynoRex.Core.Pages.Content {
    public partial class HomogenousThingsOpsPage : ContentPage {
        /// <summary>
        /// Kept only to pass on to the report page when a collection is selected.
        /// </summary>
        private readonly WarehouseDtoForWhOps _warehouse;

        private readonly HomogeneousThingsOpsVm _vm;

        public HomogenousThingsOpsPage(WarehouseDtoForWhOps warehouse, ShipmentTaskDtoWithTimer shipmentTask, ThingState thingsState, bool lockShipment = false, bool unlockShipment = false) {
            _warehouse = warehouse;

            InitializeComponent();

            BindingContext = _vm = new HomogeneousThingsOpsVm(warehouse, shipmentTask, thingsState, lockShipment, unlockShipment);

            Title = $"#{_vm.ShipmentTask.ShipmentPostfix} ({_vm.ShipmentTask.Address?.Area})";
        }

        protected override async void OnAppearing() {
            base.OnAppearing();

            _vm.PerformanceTrackingVm.GetPickedThingsCountData();
            await _vm.LockTaskAndFetchThingsCollections();

            // An empty result means nothing is left to do, so the timer is never started.
            if (_vm.GroupedHomogeneousThingsCollections.Count == 0) {
                await App.Current.PopPage();
                Acr.UserDialogs.UserDialogs.Instance.Toast("All Tasks Completed.", TimeSpan.FromSeconds(1));

                return;
            }

            _vm.ShipmentTask.StartTimer();
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            _vm.ShipmentTask.StopTimer();
        }

        public async void OnItemSelectedOrDeselected(object sender, SelectedItemChangedEventArgs args) {
            // A null selection, such as the reset below, is ignored.
            if (args.SelectedItem == null) return;

            // The count passed is the number of things in the selected collection, or 0 if that
            // list is null.
            await App.Current.NavigateTo(new ReportThingsActionPage(_warehouse, _vm.SelectedHomogeneousThingsCollection, _vm.SelectedHomogeneousThingsCollection.Things?.Count ?? 0, null, false, new List<ThingAction> { ThingAction.SentToDispatcher }));
            _vm.SelectedHomogeneousThingsCollection = null;
        }
    }
}
