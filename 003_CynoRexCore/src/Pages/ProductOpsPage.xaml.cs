/*
 * Hosts one of many warehouse product operations on a Xamarin.Forms page. The WarehouseOpsType
 * given to the constructor picks the page title and, together with other options, builds the
 * ProductOpsVm used as binding context. Before the view model acts on appearing, on moving forward
 * or back, or on searching, the page asks FarmRequests to unlock the product held in App.Current's
 * locked state and writes the returned values back there. Appearing resets the view model and
 * disappearing clears it under the same condition.
 */
using System;
using System.Threading.Tasks;
using Egg.Forms.Shared.DataModels;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    public partial class ProductOpsPage : ContentPage
    {
        private readonly WarehouseOpsType _opsType;
        private readonly WarehouseDtoForWhOps _warehouse;
        public ProductOpsVm Vm;
        
        /// <summary>
        /// Expression-bodied, so each access builds a new FarmRequests from the app's current
        /// client and requester.
        /// </summary>
        private FarmRequests FarmRequests =>
      new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
        
        private readonly string _staticOptionText;

        /// <summary>
        /// Sets only _warehouse: Vm is not created here, and _opsType keeps its default value.
        /// </summary>
        public ProductOpsPage()
        {
            _warehouse = App.Current.State.Warehouse;
            InitializeComponent();
        }
        
        public ProductOpsPage(
            WarehouseDtoForWhOps warehouse, 
            WarehouseOpsType opsType, 
            bool shouldShowContextualLocation = true, 
            string staticOptionText = null, Action staticProductsOpsOptionAction = null, 
            bool shouldShowVendorName = false, 
            WarehouseDtoForWhOps importWarehouse = null
            )
        {
            InitializeComponent();
            // Vm is assigned before the title switch because the ExportDispatch case reads
            // Vm.ImportWarehouse.Name.
            BindingContext = Vm = new ProductOpsVm(
                warehouse, opsType, shouldShowContextualLocation, shouldShowVendorName, importWarehouse: importWarehouse
            );
            
            // The assignment inside the switch stores opsType while the title is chosen. Any value
            // not listed throws, so an unsupported type stops construction. The recall and recycle
            // transit titles append the warehouse name, which becomes empty when warehouse is
            // null.
            Title = (_opsType = opsType) switch
            {
                WarehouseOpsType.ImportShelving => "Import Shelving",
                WarehouseOpsType.Sorting => "Sorting",
                WarehouseOpsType.FrozenPerishableShelving => "Shelve Perishables",
                WarehouseOpsType.FrozenPerishableShelfTransfer => "Transfer Perishables",
                WarehouseOpsType.ProductShelving => "Product Shelving",
                WarehouseOpsType.ReturnReshelving => "Returns Reshelving",
                WarehouseOpsType.MarketPurchase => "Market Purchase",
                WarehouseOpsType.ReviewFlaggedShelves => "Review Flagged Shelves",
                WarehouseOpsType.ManageRecallTransit => $"Recall Transit {warehouse?.Name}",
                WarehouseOpsType.ManageRecycleTransit => $"Recycle Transit {warehouse?.Name}",
                WarehouseOpsType.ManageRecycleZone => "Recycle Zone",
                WarehouseOpsType.ResidueForReturns => "Residue for Returns",
                WarehouseOpsType.MarketPurchaseResidue => "Market Purchase Residue",
                WarehouseOpsType.Rebalancing => "Tasks for Rebalancing",
                WarehouseOpsType.UnshelvedThings => "Unshelved Things",
                WarehouseOpsType.ImportOverflowZone => "Import Overflow Zone",
                WarehouseOpsType.UnpackedLeftovers => "Unpacked Leftovers",
                WarehouseOpsType.ExportSorting => "Export Sorting",
                WarehouseOpsType.ExportDispatch => $"Export Dispatch To {Vm.ImportWarehouse.Name}",
                WarehouseOpsType.ReceiveVendorReplacement => "Receive Vendor Replacement",
                _ => throw new InvalidOperationException("Invalid use of ProductOpsPage")
            };
            _warehouse = warehouse;
            _staticOptionText = staticOptionText;
            // The toolbar item needs both parts: text without an action, or an action without
            // text, adds nothing.
            if (!string.IsNullOrEmpty(_staticOptionText) &&
                staticProductsOpsOptionAction != null)
            {
                ToolbarItems.Add(new ToolbarItem(_staticOptionText, null, staticProductsOpsOptionAction));
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Tabbed pages skip the unlock and reset, except for MarketPurchaseResidue, which
            // always does both.
            if (!App.Current.IsTabbedProductOpsPage || _opsType == WarehouseOpsType.MarketPurchaseResidue)
            {
                (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, _warehouse);
                // Reset runs only after the unlock has returned and App.Current holds the new
                // values.
                await Vm.Reset();
            }

            if (_opsType == WarehouseOpsType.ReturnReshelving)
            {
                // Only return reshelving refreshes the picked-things performance data.
                Vm.PerformanceTrackingVm.GetPickedThingsCountData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (!App.Current.IsTabbedProductOpsPage || _opsType == WarehouseOpsType.MarketPurchaseResidue)
            {
                // Uses the same condition as OnAppearing, so a page that resets on appearing also
                // clears on disappearing.
                Vm.Clear();
            }
        }

        /// <summary>
        /// Writes both values returned by the request back into App.Current as one tuple
        /// assignment.
        /// </summary>
        private async Task UnlockSelectedProduct()
        {
            (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, _warehouse);
        }

        /// <summary>
        /// The unlock is awaited first, so the view model moves on only after the current product
        /// has been unlocked.
        /// </summary>
        protected async void OnGoForward(object source, EventArgs e)
        {
            await UnlockSelectedProduct();
            await Vm.GoForward();
        }

        protected async void OnGoBack(object source, EventArgs e)
        {
            await UnlockSelectedProduct();
            await Vm.GoBack();
        }

        protected async void OnSearch(object source, EventArgs e)
        {
            // Only these five operation types search. For any other type the event does nothing,
            // and no unlock is sent.
            if (_opsType == WarehouseOpsType.ImportShelving ||
                _opsType == WarehouseOpsType.Sorting ||
                _opsType == WarehouseOpsType.ProductShelving ||
                _opsType == WarehouseOpsType.ReturnReshelving ||
                _opsType == WarehouseOpsType.Rebalancing)
            {
                (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = await FarmRequests.UnlockSelectedProduct(App.Current.LockedProductVariantId, App.Current.LockedThingsState, _warehouse);
                await Vm.Search();
            }
        }
    }
}
