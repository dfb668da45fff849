/*
 * Shows one scanned package: the constructor binds a view model built from the warehouse and
 * tracking reference, and every appearance of the page reloads that package's info and available
 * actions.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Pages.Content
{
    public partial class ScannedPackagePage : ContentPage
    {
        private readonly ScannedPackageVm _vm;

        public ScannedPackagePage(WarehouseDtoForWhOps warehouse, string trackingReference)
        {
            InitializeComponent();
            // The same instance is kept in the field so OnAppearing loads data into the object the
            // view is bound to.
            BindingContext = _vm = new ScannedPackageVm(warehouse, trackingReference);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so returning to the page fetches the data again.
            await _vm.LoadPackageInfoAndAvailableActions();
        }
    }
}
