/*
 * Drives a Xamarin.Forms page for cross-dock dispatch or receive work and hands the work to a view
 * model built from the given warehouse and action. The view model is reset whenever the page
 * appears, cleared when it disappears, and asked to search when the search event fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;

namespace CynoRex.Core.Pages
{
    public partial class CrossDockVendorPage : ContentPage
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly CrossDockAction _crossDockAction;

        public CrossDockVendorVm Vm;

        /// <summary>
        /// Leaves Vm and both fields unset; only the two-argument constructor creates a view model.
        /// </summary>
        public CrossDockVendorPage()
        {
            InitializeComponent();
        }

        public CrossDockVendorPage(CrossDockAction CrossDockAction, WarehouseDtoForWhOps warehouse)
        {
            InitializeComponent();
            _crossDockAction = CrossDockAction;
            _warehouse = warehouse;

            BindingContext = Vm = new CrossDockVendorVm(_warehouse, _crossDockAction);

            // The title is picked from the action, and any action other than Dispatch or Receive
            // throws here, after the binding context has already been set.
            Title = _crossDockAction switch
            {
                CrossDockAction.Dispatch => "Cross Dock Dispatch",
                CrossDockAction.Receive => "Cross Dock Receive",
                _ => throw new InvalidOperationException("Invalid use of CrossdockWarehouseOpsPage"),
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Vm.Reset();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Vm.Clear();
        }

        protected async void OnSearch(object sender, EventArgs e)
        {
            await Vm.Search();
        }
    }
}
