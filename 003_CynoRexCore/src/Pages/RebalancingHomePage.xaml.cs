/*
 * Shows a rebalancing summary page for one warehouse: it builds its view model from the warehouse,
 * resets it each time the page appears, and passes list selections to it.
 */
using System;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Pages
{
    public partial class RebalancingHomePage : ContentPage
    {
        private readonly RebalancingSummaryVm _vm;

        public RebalancingHomePage(WarehouseDtoForWhOps warehouse)
        {
            // The view model becomes the binding context before InitializeComponent, so XAML
            // bindings already have it.
            BindingContext = _vm = new RebalancingSummaryVm(warehouse);

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the summary reloads when the user returns to this page.
            await _vm.Reset();
        }
        private void SummaryListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            _vm.OnSelectedItemChanged();
        }
    }
}
