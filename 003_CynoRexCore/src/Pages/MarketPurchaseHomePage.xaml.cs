/*
 * Shows a warehouse's market-purchase task summary and opens a product-operations page for the
 * task the user picks. The constructor builds the view model from the warehouse and makes it the
 * binding context. Each time the page appears, the view model is reset. A selection change reads
 * the chosen item's type from that same view model to decide which page to open next.
 */
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Pages.Tabbed;
using Egg.Shared.Domain.Fulfillment;
using CynoRex.Core.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketPurchaseHomePage : ContentPage
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private MarketPurchaseSummaryVm _vm;

        public MarketPurchaseSummaryVm Vm
        {
            get => _vm;
            set
            {
                // Assigning the same instance again returns early, so bindings are not told to
                // refresh needlessly.
                if (Equals(_vm, value))
                {
                    return;
                }
                _vm = value;
                OnPropertyChanged(nameof(Vm));
            }
        }

        public MarketPurchaseHomePage(WarehouseDtoForWhOps warehouse)
        {
            _warehouse = warehouse;
            InitializeComponent();

            // The page and its bindings share one view model instance.
            BindingContext = Vm = new MarketPurchaseSummaryVm(_warehouse);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Title = "Tasks for Market Purchase";
            // This also runs when navigation comes back to this page, so Reset is called again
            // then.
            await Vm.Reset();
        }

        private async void SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The stored warehouse, the fixed MarketPurchase type and the selected item's own
            // subtype go to the next page.
            await App.Current.NavigateTo(
                new ProductOpsPotPage(
                    _warehouse, 
                    WarehouseOpsType.MarketPurchase, 
                    Vm.SelectedItem.MarketPurchaseOpsType
                )
            );
        }
    }
}
