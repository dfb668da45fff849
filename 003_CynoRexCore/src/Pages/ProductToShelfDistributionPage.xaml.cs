/*
 * Page bound to a shelf-distribution view model, titled by its operation type and reset each time
 * it appears.
 */
using System;
using CynoRex.Core.Forms.ViewModels;
using Egg.Forms.Shared.DataModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    public partial class ProductToShelfDistributionPage : ContentPage
    {
        /// <summary>
        /// Set only by the view-model constructor.
        /// </summary>
        public ProductToShelfDistributionVm Vm;
        
        public ProductToShelfDistributionPage()
        {
            InitializeComponent();
        }
        
        public ProductToShelfDistributionPage(ProductToShelfDistributionVm vm)
        {
            BindingContext = Vm = vm;
            InitializeComponent();
            // Rebalancing gets "Rebalancing"; every other OpsType gets "Shelves For Product".
            Title = vm.OpsType == WarehouseOpsType.Rebalancing
                ? "Rebalancing"
                : "Shelves For Product";
        }

        protected override async void OnAppearing()
        {

            base.OnAppearing();
            // Awaited after the base call, on every appearance.
            await Vm.Reset();
        }
    }
}
