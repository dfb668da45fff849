/*
 * Lists the products an export warehouse holds for one import warehouse, limited to the thing
 * state the picking zone maps to, grouped by vendor and paged by PagedListVm. Tapping a row locks
 * that product's things on the server, stores the returned lock on App.Current, and opens the
 * report page for the export warehouse.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using Egg.Forms.Shared.Extensions;
using Egg.Grocery.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// Products an export warehouse holds for one import warehouse in one picking zone; a row
    /// locks their things and opens the report to pick them for export.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ExportPickingVm : PagedListVm<ProductTaskDto>
    {
        /// <summary>
        /// Turned into a thing state in Load, so the list holds products in that one state only.
        /// </summary>
        private readonly ExportPickingZone _pickingZone;

        public ExportPickingVm(WarehouseDtoForWhOps importWarehouse, WarehouseDtoForWhOps exportWarehouse, ExportPickingZone pickingZone)
        {
            ImportWarehouse = importWarehouse;
            ExportWarehouse = exportWarehouse;
            _pickingZone = pickingZone;
        }

        public WarehouseDtoForWhOps ImportWarehouse { get; }
        public WarehouseDtoForWhOps ExportWarehouse { get; }
        /// <summary>
        /// Constant true for the page bindings: this list always shows the vendor and the location.
        /// </summary>
        public bool ShouldShowVendorName => true;
        public bool ShouldShowContextualLocation => true;
        public bool NothingToShow { get; set; }
        public EmployeePerformanceTrackingVm PerformanceTrackingVm { get; } = new();
        public ObservableCollection<ObservableGrouping<string, ProductTaskDto>> FilteredProducts { get; set; } = new();
        public ProductTaskDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<ProductTaskDto>> Load() =>
            await FarmRequests.GetExportProductTasks(ExportWarehouse.Id, ImportWarehouse.Id,
                _pickingZone.GetAssociatedThingStateForTargetPickingZone());

        protected override string SearchableText(ProductTaskDto item) =>
            $"{item.ProductVariant.Name} {item.ProductVariant.ProductVariantId} {item.ProductVariant.Vendor}";

        protected override void ShowPage(List<ProductTaskDto> items)
        {
            // Variants without a vendor share a "No Vendor" group. ShowPage receives one page of
            // items, so grouping covers only that page and one vendor can appear on several pages.
            FilteredProducts = items.ObservableCollectionFromGroupBy(t => t.ProductVariant.Vendor ?? "No Vendor");
            // PagedListVm hands over an empty page only when no item matches, so this mirrors its
            // NoItemsToShow.
            NothingToShow = items.Count == 0;
        }

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            var item = SelectedItem;
            if (item == null)
                return;
            // Cleared first; setting it to null calls this method again, and that second call
            // returns at the null check.
            SelectedItem = null;
            // The deconstruction stores the locked product variant and thing state on App.Current
            // in the same statement that receives the things.
            HomogeneousThingsDto things;
            (things, App.Current.LockedProductVariantId, App.Current.LockedThingsState) =
                await FarmRequests.LockAndGetThingsInStateForExportProductAtWarehouse(item.ThingState, ExportWarehouse.Id,
                    ImportWarehouse.Id, item.ProductVariant.ProductVariantId, item.ContextualLocation);
            // When no things come back, the user stays on the list.
            if (things != null)
                await App.Current.NavigateTo(new ReportThingsActionPage(ExportWarehouse, things, things.Things.Count));
        }
    }
}
