/*
 * Xamarin.Forms page that creates its view model from a warehouse and optional tracking reference,
 * binds to it, and asks it to load whenever the page appears.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannedPackageWithStaticActionPage : ContentPage
    {
        private readonly ScannedPackageWithStaticActionVm _vm;

        public ScannedPackageWithStaticActionPage(WarehouseDtoForWhOps warehouse, string trackingReference = null)
        {
            InitializeComponent();
            // The field and the binding context share one instance.
            BindingContext = _vm = new ScannedPackageWithStaticActionVm(warehouse, trackingReference);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so navigating back reloads.
            _vm.OnLoad();
        }
    }
}
