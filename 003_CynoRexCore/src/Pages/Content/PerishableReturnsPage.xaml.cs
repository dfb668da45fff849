/*
 * Shows a warehouse's returned perishables, handing all the work to a PerishableReturnsVm built
 * from the warehouse and ThingState it is given. The page's lifecycle drives that view model:
 * appearing resets it, disappearing clears it, and the search and selection events are passed
 * straight to it.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [SuppressMessage("csharpsquid", "MaintainabilityCheck", Justification = "This is a ContentView")]
    [SuppressMessage("csharpsquid", "S101", Justification = "This is a ContentView")]
    public partial class PerishableReturnsPage : ContentPage
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly ThingState _thingState;

        public PerishableReturnsVm Vm;

        /// <summary>
        /// Vm stays null here; only the two-argument constructor sets it.
        /// </summary>
        public PerishableReturnsPage()
        {
            InitializeComponent();
        }


        public PerishableReturnsPage(WarehouseDtoForWhOps warehouse, ThingState thingState)
        {
            _warehouse = warehouse;
            _thingState = thingState;
            

            // The binding context is set before InitializeComponent so the XAML bindings resolve
            // against the view model as soon as they are created.
            BindingContext = Vm = new PerishableReturnsVm(_warehouse, _thingState);
            Title = "Returned Perishables";

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Vm.Reset();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // This pairs with Reset in OnAppearing, so each return to the page starts from fresh
            // state.
            Vm.Clear();
        }

        protected async void OnSearch(object sender, EventArgs e)
        {
            await Vm.Search();
        }

        protected async void OnSelect(object sender, SelectedItemChangedEventArgs e)
        {
            await Vm.OnSelectedItemChanged(e);
        }
    }
}
