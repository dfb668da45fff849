/*
 * Code-behind for an export picking page that binds an ExportPickingVm and resets it each time the
 * page appears. Before moving forward or back, or when the search box is cleared, it releases the
 * app-wide product lock through FarmRequests. The returned id and state are written back to
 * App.Current.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportPickingPage
    {
        /// <summary>
        /// Set only by the view-model constructor and read by every handler.
        /// </summary>
        public ExportPickingVm Vm;
        public ExportPickingPage()
        {
            InitializeComponent();
        }

        public ExportPickingPage(ExportPickingVm vm)
        {
            InitializeComponent();
            BindingContext = Vm = vm;
            // Reads ImportWarehouse, so the view model must have it set before this page is built.
            Title = $"Export Picking: {this.Vm.ImportWarehouse.Name}";
        }

        /// <summary>
        /// Builds a new FarmRequests on each access from the app's current client and requester.
        /// </summary>
        FarmRequests FarmRequests => new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the view model starts fresh each time.
            await Vm.Reset();
        }

        protected async void OnGoForward(object source, EventArgs e)
        {
            (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, Vm.ExportWarehouse);
            // The lock is released and its fields replaced before navigating.
            await Vm.GoForward();
        }

        protected async void OnGoBack(object source, EventArgs e)
        {
            (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, Vm.ExportWarehouse);
            await Vm.GoBack();
        }

        protected async void OnSearch(object source, EventArgs e)
        {
            await Vm.Search();
        }

        protected async void OnSearchTextChanged(object source, EventArgs e)
        {

            // Only a cleared query releases the lock and reruns the search; other typing waits for
            // OnSearch.
            if (String.IsNullOrEmpty(Vm.SearchQuery))
            {
                (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, Vm.ExportWarehouse);
                await Vm.Search();
            }                
        }
    }
}
