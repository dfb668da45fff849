/*
 * Hosts a cross-dock dispatch or receive screen for one warehouse. The two-argument constructor
 * builds the view model from the action and warehouse and picks the title. The view model is reset
 * each time the page appears and cleared when it disappears, and the search event is handed to it.
 */
using System;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Pages
{
    public partial class CrossDockWarehouseForRebalancePage : ContentPage
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly CrossDockAction _crossDockAction;
        /// <summary>
        /// Only the two-argument constructor assigns this; the parameterless one leaves it null.
        /// </summary>
        public CrossDockWarehouseForRebalanceVm Vm;

        public CrossDockWarehouseForRebalancePage()
        {
            InitializeComponent();
        }

        public CrossDockWarehouseForRebalancePage(CrossDockAction CrossDockAction, WarehouseDtoForWhOps warehouse)
        {
            InitializeComponent();
            _crossDockAction = CrossDockAction;
            _warehouse = warehouse;
            // BindingContext and Vm refer to the same instance, so XAML bindings and lifecycle
            // calls share its state.
            BindingContext = Vm = new CrossDockWarehouseForRebalanceVm(_warehouse, _crossDockAction);
            // Any action other than Dispatch or Receive throws here, after the view model has
            // already been built.
            Title = _crossDockAction switch
            {
                CrossDockAction.Dispatch => "Cross Dock Dispatch",
                CrossDockAction.Receive => "Cross Dock Receive",
                _ => throw new InvalidOperationException("Invalid use of CrossdockWarehouseOpsPage")
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from another page.
            await Vm.Reset();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Vm.Clear();
        }

        // Event callback triggered by GUI interaction
        protected async void OnSearch(object sender, EventArgs e)
        {
            await Vm.Search();
        }
    }
}
