/*
 * Lists one warehouse's carton tasks for either picking or shelving, grouped under shelf zones,
 * and sends a tapped task to its next step. For picking, it locks the product's cartons on the
 * server and records that lock on the app before it opens the carton report. For shelving, it
 * hands the task to the shelf distribution page, which does its own locking when it loads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// Cartons of products waiting to be picked for orders or shelved, grouped by shelf zone.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class CartonOpsVm : PagedListVm<ProductTaskDto>
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly WarehouseOpsType _opsType;

        public CartonOpsVm(WarehouseDtoForWhOps warehouse, WarehouseOpsType opsType)
        {
            _warehouse = warehouse;
            _opsType = opsType;
        }

        /// <summary>
        /// Only picking shows the contextual location.
        /// </summary>
        public bool ShouldShowContextualLocation => _opsType == WarehouseOpsType.CartonPicking;
        public ObservableCollection<ObservableGrouping<string, ProductTaskDto>> CartonTasks { get; set; } = new();
        public ProductTaskDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<ProductTaskDto>> Load() =>
            await FarmRequests.GetCartonTasks(_warehouse, _opsType);

        protected override string SearchableText(ProductTaskDto item) =>
            $"{item.ProductVariant.Name} {item.ProductVariant.ProductVariantId} {item.ContextualLocation}";

        /// <summary>
        /// Tasks with no shelf zone are grouped under "No Zone".
        /// </summary>
        protected override void ShowPage(List<ProductTaskDto> items) =>
            CartonTasks = items.ObservableCollectionFromGroupBy(t => t.ShelfZone ?? "No Zone");

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            // The item is copied before SelectedItem is cleared. Clearing it lets the same row be
            // tapped again, and the change this causes re-enters the handler and stops at the null
            // check.
            var item = SelectedItem;
            if (item == null)
                return;
            SelectedItem = null;
            if (_opsType == WarehouseOpsType.CartonShelving)
            {
                await App.Current.NavigateTo(new CartonToShelfDistributionPage(new CartonToShelfDistributionVm(_warehouse, item)));
                return;
            }
            var cartons = await FarmRequests.LockAndGetCartonsForProductAtWarehouse(_opsType, _warehouse.Id,
                item.ProductVariant.ProductVariantId, item.ContextualLocation);
            // When no cartons come back, nothing is recorded and no page opens.
            if (cartons == null)
                return;
            // Recorded as the things' pages do, so this page's unlock on appearing releases them.
            (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = (item.ProductVariant.ProductVariantId, item.ThingState);
            // The full carton count is passed as the quantity to report.
            await App.Current.NavigateTo(new ReportCartonsActionPage(_warehouse, cartons, cartons.Cartons.Count));
        }
    }
}
