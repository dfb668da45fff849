/*
 * Shows export picking between an import and an export warehouse in two tabs, one for items on
 * shelves and one for items in the purchase zone, each with its own ExportPickingVm. Both view
 * models are reset every time the page appears, and each tab's refresh command reloads only its
 * own zone.
 */
using Egg.Grocery.Shared.Domain.Fulfillment;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Pages.Tabbed
{
    public partial class ExportPickingTabbedPage : TabbedPage
    {
        private readonly ExportPickingVm _pickingFromShelfVm;
        private readonly ExportPickingVm _pickingFromPurchaseZoneVm;

        public ExportPickingTabbedPage()
        {
            InitializeComponent();
        }

        public ExportPickingTabbedPage(
            WarehouseDtoForWhOps importWh,
            WarehouseDtoForWhOps exportWh)
        {
            InitializeComponent();

            _pickingFromShelfVm = new ExportPickingVm(importWh, exportWh, ExportPickingZone.Shelf);
            _pickingFromPurchaseZoneVm = new ExportPickingVm(importWh, exportWh, ExportPickingZone.PurchaseZone);

            // Each child page gets its view model as both its binding context and its Vm property.
            HeldInShelfItems.BindingContext = HeldInShelfItems.Vm = _pickingFromShelfVm;
            InPurchaseZoneForExportItems.BindingContext = InPurchaseZoneForExportItems.Vm = _pickingFromPurchaseZoneVm;

            CurrentPageChanged += (_, _) => App.Current.SelectedTabTitle = CurrentPage.Title;
            Title = $"Export Picking: {importWh.Name}";
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Awaited in turn, so the purchase-zone list loads only after the shelf list has
            // finished.
            await _pickingFromShelfVm.Reset();
            await _pickingFromPurchaseZoneVm.Reset();

            HeldInShelfItems.Vm.RefreshCommand = new Command(async () => await _pickingFromShelfVm.Reset());
            InPurchaseZoneForExportItems.Vm.RefreshCommand = new Command(async () => await _pickingFromPurchaseZoneVm.Reset());
        }
    }
}
