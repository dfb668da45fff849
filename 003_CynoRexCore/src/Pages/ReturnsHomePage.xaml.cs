/*
 * Shows the returns tasks for one warehouse. The constructor keeps the warehouse, adds a Residue
 * toolbar item and binds a ReturnsSummaryVm built for that warehouse. Each time the page appears
 * it logs an analytics event, resets the view model and loads products with things in the
 * never-assigned return-zone state, then shows their count on the toolbar item. Picking a summary
 * entry opens a returns page chosen by that entry's thing state.
 */
using System;
using CynoRex.Core.Pages.Content;
using CynoRex.Core.Views;
using CynoRex.Core.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Egg.Shared.Domain.Fulfillment;
using Egg.Forms.Shared.Net;
using Egg.Forms.Shared.DataModels;
using Egg.Grocery.Shared;
using Egg.Wire.Domain.Fulfillment;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsHomePage : ContentPage
    {
        private readonly string _staticOptionText = "Residue";
        private ReturnsSummaryVm _vm;
        private readonly WarehouseDtoForWhOps _warehouse;

        public ReturnsSummaryVm Vm
        {
            get => _vm;
            set
            {
                // Skips the change notification when the same view model is assigned again.
                if (Equals(_vm,value)) return;
                _vm = value;
                OnPropertyChanged();
            }
        }

        public ReturnsHomePage(WarehouseDtoForWhOps warehouse) 
        {
            _warehouse = warehouse;
            InitializeComponent();

            // The last lambda is handed to ProductOpsPage, and when that page invokes it, it opens
            // the product search for the same warehouse.
            ToolbarItems.Add(new ToolbarItem(_staticOptionText, null,
                async () => { await App.Current.NavigateTo(new ProductOpsPage(_warehouse,
                    WarehouseOpsType.ResidueForReturns, false, "Add Item",
                    async () =>
                    {
                        await App.Current.NavigateTo(new AllProductsSearchPage(_warehouse) );
                    }));
                },
                ToolbarItemOrder.Default));
            
            // Setting through the property raises PropertyChanged, and the page's bindings use
            // this same instance.
            BindingContext = Vm = new ReturnsSummaryVm(_warehouse);
        }
        
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            Analytics.TrackEvent("ReturnsPage", new Dictionary<string, string>
            {
                { "Warehouse Id", _warehouse.Id.ToString() }
            });

            Title = "Tasks for Returns";
            await Vm.Reset();
            
            // A null response becomes an empty list, so Count below is 0 and the label reads
            // "Residue (0)".
            var productCategories = await App.Current.ApiRequester.GetWithLoadingAndRetryDialog<IList<ProductTaskDto>>(
                App.Current.State.EggFarmClient, "Loading Residue Items",
                $"{new ApiPathBuilder("api/WarehouseOps/GetProductsWithThingsInState")
                    .WithQueryParameter("stateStr", Egg.Shared.Domain.Inventory.ThingState.InReturnZoneNeverAssigned)
                    .WithQueryParameter("warehouseId", _warehouse.Id)
                }") ?? new List<ProductTaskDto>();

            // Updates only the first toolbar item, which is the one the constructor added; with 3
            // products it reads "Residue (3)".
            if (ToolbarItems != null && ToolbarItems.Count > 0)
            {
                ToolbarItems[0].Text = _staticOptionText + " (" + productCategories.Count + ")";
                ToolbarItems[0].IconImageSource = "Residue_100.png";
            }
        }

        private async void SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only InReturnZoneReturnedFromCdvn goes to the perishable page; every other state
            // opens ReturnsPage with that state.
            if (Vm.SelectedItem.ThingState == Egg.Shared.Domain.Inventory.ThingState.InReturnZoneReturnedFromCdvn)
            {
               await App.Current.NavigateTo(new PerishableReturnsPage(_warehouse,Vm.SelectedItem.ThingState)); 
            }
            else await App.Current.NavigateTo(new ReturnsPage(_warehouse,Vm.SelectedItem.ThingState)); 
        }
        
        /// <summary>
        /// Does the same navigation as the constructor's toolbar action.
        /// </summary>
        private async void AddItemsRequestedMethod() => 
            await App.Current.NavigateTo(new ProductOpsPage(_warehouse,
                WarehouseOpsType.ResidueForReturns, false, "Add Item",
                async () =>
                {
                    await App.Current.NavigateTo(new AllProductsSearchPage(_warehouse));
                }));
    }
}
