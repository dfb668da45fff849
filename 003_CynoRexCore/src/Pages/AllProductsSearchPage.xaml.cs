/*
 * Shows a XAML-compiled page that creates an all-products search view model for the given
 * warehouse and makes it the page's binding source.
 */
using Xamarin.Forms;

using CynoRex.Core.Forms.ViewModels;
using Xamarin.Forms.Xaml;
using Egg.Shared.Domain.Fulfillment;

namespace CynoRex.Core.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AllProductsSearchPage : ContentPage
	{
        AllProductsSearchVm _vm;
        public AllProductsSearchVm Vm
        {
            get
            {
                return _vm;
            }
            set
            {
                // Skips equal values so no change notification fires for a reassignment.
                if (Equals(_vm, value)) { return; }
                _vm = value;
                OnPropertyChanged(nameof(Vm));
            }
        }
        public AllProductsSearchPage(WarehouseDtoForWhOps warehouse)
        {
            InitializeComponent();

            // The same view model instance serves as both Vm and BindingContext, so XAML bindings
            // resolve against it.
            BindingContext = Vm = new AllProductsSearchVm(warehouse);
        }
    }
}
