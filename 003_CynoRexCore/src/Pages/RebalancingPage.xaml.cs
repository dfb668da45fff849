/*
 * Page that shows a rebalancing view model for one warehouse and store location type, bound as its
 * binding context. Each appearance resets the view model. The navigation and search handlers first
 * await UnlockSelectedProduct with the lock id and lock state held on App.Current, store the
 * returned pair back there, and only then call the matching view model step. Clearing the search
 * box follows the same unlock-then-search path.
 */
using System;
using Egg.Forms.Shared.Extensions;
using Egg.Grocery.Shared.Extensions;
using CynoRex.Core.Forms.Converters;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Inventory;
using Microsoft.AppCenter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    public partial class RebalancingPage : ContentPage
    {
        #region Private Properties

        public RebalancingVm Vm;

        /// <summary>
        /// Each read builds a new FarmRequests from the client and requester App.Current holds at
        /// that moment.
        /// </summary>
        private FarmRequests FarmRequests
        {
            get { return new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester); }
        }

        #endregion


        #region Initialization

        public RebalancingPage(RebalancingVm vm)
        {
            InitializeComponent();

            // The chained assignment makes the bindings and the handlers use the same view model
            // instance.
            BindingContext = Vm = vm;

            Title = $"{vm.StoreLocationType.ToString().ToSpaceDelimitedString()} Rebalancing";
        }

        /// <summary>
        /// Builds the view model from the warehouse and location type, then runs the main
        /// constructor.
        /// </summary>
        public RebalancingPage(WarehouseDtoForWhOps warehouse, StoreLocationType storeLocationType) : this(
            new RebalancingVm(warehouse, storeLocationType))
        {
        }

        #endregion


        #region Control Event Handlers

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, including a return to this page from another one.
            await Vm.Reset();
        }

        protected async void OnGoForward(object source, EventArgs e)
        {
            (App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState) =
                await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState, Vm.Warehouse);

            // The view model moves only after the unlock has returned and the lock fields have
            // been overwritten.
            await Vm.GoForward();
        }

        protected async void OnGoBack(object source, EventArgs e)
        {
            (App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState) =
                await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState, Vm.Warehouse);

            await Vm.GoBack();
        }

        protected async void OnSearch(object source, EventArgs e)
        {
            (App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState) =
                await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId,
                    App.Current.LockedThingsState, Vm.Warehouse);

            await Vm.Search();
        }

        /// <summary>
        /// Non-blank text does nothing here; that search waits for OnSearch.
        /// </summary>
        protected async void OnSearchTextChanged(object source, EventArgs e)
        {
            //left for clearing the search
            if (string.IsNullOrWhiteSpace(Vm.SearchQuery))
            {
                (App.Current.LockedProductVariantId,
                        App.Current.LockedThingsState) =
                    await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId,
                        App.Current.LockedThingsState, Vm.Warehouse);
                // Reruns the search with the blank query.
                await Vm.Search();
            }
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The event arguments are ignored; the view model is only notified of the change.
            Vm.OnSelectedItemChanged();
        }

        #endregion
    }
}
