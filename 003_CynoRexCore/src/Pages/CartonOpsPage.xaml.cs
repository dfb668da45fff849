/*
 * Runs a carton picking or carton shelving screen, with the work done by a CartonOpsVm bound as
 * its binding context. Before the page appears and before each forward, back or search action, it
 * asks the farm request layer to release the product lock kept on App.Current, writes the returned
 * lock state back, and then calls the view model. The view model is cleared when the page
 * disappears.
 */
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartonOpsPage : ContentPage {

        private readonly WarehouseOpsType _opsType;

        private readonly WarehouseDtoForWhOps _warehouse;

        public CartonOpsVm Vm;

        /// <summary>
        /// Creates a new FarmRequests on every access, using whatever client and requester
        /// App.Current holds at that moment.
        /// </summary>
        private FarmRequests FarmRequests
            => new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

        public CartonOpsPage() {
            this._warehouse = App.Current.State.Warehouse;
            this.InitializeComponent();
        }

        public CartonOpsPage(WarehouseDtoForWhOps warehouse,
            WarehouseOpsType opsType) {

            this.InitializeComponent();
            // The fields are assigned inside the argument list, so the view model gets the same
            // warehouse and operation type that the page keeps.
            this.Vm = new CartonOpsVm(this._warehouse = warehouse, this._opsType = opsType);
            this.BindingContext = this.Vm;

            // Only the two carton operation types are accepted. Any other value throws after the
            // view model has already been created.
            switch (this._opsType) {
                case WarehouseOpsType.CartonPicking:
                    this.Title = "Carton Picking"; break;
                case WarehouseOpsType.CartonShelving:
                    this.Title = "Carton Shelving"; break;
                default:
                    throw new InvalidOperationException($"Invalid use of {nameof(CartonOpsPage)}");
            }

        }

        /// <summary>
        /// Passes the current variant id and lock state in and stores the returned pair back on
        /// App.Current.
        /// </summary>
        private async System.Threading.Tasks.Task UnlockSelectedProduct()
            => (App.Current.LockedProductVariantId, App.Current.LockedThingsState)
                = await this.FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState, this._warehouse);

        protected override async void OnAppearing() {
            base.OnAppearing();
            await this.UnlockSelectedProduct();
            // The parameterless constructor gives no view model, so there is nothing to load.
            if (this.Vm != null)
                await this.Vm.Reset();
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            this.Vm?.Clear();
        }

        protected async void OnGoForward(object source, EventArgs e) {
            await this.UnlockSelectedProduct();
            await this.Vm.GoForward();
        }

        protected async void OnGoBack(object source, EventArgs e) {
            await this.UnlockSelectedProduct();
            await this.Vm.GoBack();
        }

        /// <summary>
        /// Performs the same unlock inline before the search runs.
        /// </summary>
        protected async void OnSearch(object source, EventArgs e) {
            (App.Current.LockedProductVariantId, App.Current.LockedThingsState)
                = await this.FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState, this._warehouse);
            await this.Vm.Search();
        }

    }

}
