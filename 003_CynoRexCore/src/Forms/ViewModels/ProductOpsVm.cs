/*
 * Lists the products waiting for one warehouse operation, grouped by store location type and paged
 * by PagedListVm. Load fetches either market purchase tasks or the tasks in the state
 * ThingStateFor gives the operation, and also splits them into ambient, frozen and perishable
 * lists for tabs. A tab can instead hand a list in through ProductTasks. Tapping a row opens a
 * page chosen by the operation: shelf distribution, sorting, export sorting, or, for any other
 * operation, a lock on the product's things and then a report page, with a freezer-shelf page for
 * the two frozen perishable operations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The products waiting for one operation at a warehouse, grouped by store area; a tapped row
    /// opens the operation's next page for that product.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ProductOpsVm : PagedListVm<ProductTaskDto>
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        /// <summary>
        /// When set, Load asks for market purchase tasks of this type and does not use
        /// ThingStateFor.
        /// </summary>
        private readonly MarketPurchaseOpsType? _marketPurchaseOpsType;

        public ProductOpsVm(WarehouseDtoForWhOps warehouse, WarehouseOpsType opsType, bool shouldShowContextualLocation,
            bool shouldShowVendorName = false, WarehouseDtoForWhOps importWarehouse = null,
            MarketPurchaseOpsType? marketPurchaseOpsType = null)
        {
            _warehouse = warehouse;
            _marketPurchaseOpsType = marketPurchaseOpsType;
            OpsType = opsType;
            ShouldShowContextualLocation = shouldShowContextualLocation;
            ShouldShowVendorName = shouldShowVendorName;
            ImportWarehouse = importWarehouse;
            // The performance strip shows only for return reshelving.
            ShowEmployeePerformance = opsType == WarehouseOpsType.ReturnReshelving;
        }

        public WarehouseOpsType OpsType { get; }
        public WarehouseDtoForWhOps ImportWarehouse { get; }
        public bool ShouldShowContextualLocation { get; }
        public bool ShouldShowVendorName { get; }
        public bool ShowEmployeePerformance { get; }
        public EmployeePerformanceTrackingVm PerformanceTrackingVm { get; } = new();

        public ObservableCollection<ObservableGrouping<string, ProductTaskDto>> FilteredProductTasks { get; set; } = new();
        public ProductTaskDto SelectedItem { get; set; }

        /// <summary>
        /// Handing in a list (a tab of a tabbed page) shows it instead of loading one.
        /// </summary>
        public List<ProductTaskDto> ProductTasks { get; set; }

        /// <summary>
        /// Every task from the last Load, unfiltered by search or paging. Rebalancing gathers all
        /// rows of one variant from this list.
        /// </summary>
        public List<ProductTaskDto> AllProductTasks { get; private set; } = new();
        /// <summary>
        /// Ambient and Rack both count as ambient. A task whose location type is none of these four
        /// stays only in AllProductTasks.
        /// </summary>
        public List<ProductTaskDto> AmbientProductTasks { get; private set; } = new();
        public List<ProductTaskDto> FrozenProductTasks { get; private set; } = new();
        public List<ProductTaskDto> PerishableProductTasks { get; private set; } = new();

        /// <summary>
        /// The state of the things each operation works on.
        /// </summary>
        public static ThingState ThingStateFor(WarehouseOpsType opsType) => opsType switch
        {
            WarehouseOpsType.ImportShelving => ThingState.InImportBasket,
            WarehouseOpsType.Sorting => ThingState.InIncomingZone,
            WarehouseOpsType.ProductShelving => ThingState.InTransferZoneReadyForShelving | ThingState.InUnpackedZoneWithShelfAssignment,
            WarehouseOpsType.FrozenPerishableShelfTransfer => ThingState.InFrozenConsolidationZone,
            WarehouseOpsType.FrozenPerishableShelving => ThingState.InFrozenTransitToShelf,
            WarehouseOpsType.UnpackedLeftovers => ThingState.InUnpackedZoneWithNoShelfAssigned,
            WarehouseOpsType.UnshelvedThings => ThingState.InImportBasketShelvingFailed,
            WarehouseOpsType.ImportOverflowZone => ThingState.HeldInImportOverflowZone,
            WarehouseOpsType.ReturnReshelving => ThingState.InReturnReshelvingZone,
            WarehouseOpsType.ReviewFlaggedShelves => ThingState.FlaggedInShelf,
            WarehouseOpsType.ReceiveVendorReplacement => ThingState.InVendorReplacementZone,
            WarehouseOpsType.ManageRecycleZone => ThingState.InRecycleZone,
            WarehouseOpsType.ManageRecallTransit => ThingState.InRecallTransit,
            WarehouseOpsType.ManageRecycleTransit => ThingState.InRecycleTransit,
            WarehouseOpsType.MarketPurchase => ThingState.NeedToPurchase,
            WarehouseOpsType.MarketPurchaseResidue => ThingState.AvailableInPurchaseShelf,
            WarehouseOpsType.ResidueForReturns => ThingState.InReturnZoneNeverAssigned,
            WarehouseOpsType.Rebalancing => ThingState.ExcessAvailableInShelf,
            WarehouseOpsType.ExportSorting => ThingState.HeldInUnboxingZoneForExport,
            WarehouseOpsType.ExportDispatch => ThingState.InDispatchZoneForExport,
            _ => ThingState.HeldInShelf
        };

        /// <summary>
        /// Loading and the split lists are tied together: each Load refills all four lists before
        /// PagedListVm shows the first page.
        /// </summary>
        protected override async Task<IEnumerable<ProductTaskDto>> Load()
        {
            // A market purchase type takes precedence over OpsType. Otherwise the state comes from
            // ThingStateFor, and the loading text comes from the operation's name passed through
            // ToSpaceDelimitedString.
            var tasks = _marketPurchaseOpsType.HasValue
                ? await FarmRequests.GetMarketPurchaseProductTasks(_warehouse, _marketPurchaseOpsType.Value)
                : await FarmRequests.GetProductTasks(_warehouse, ThingStateFor(OpsType), true,
                    whOpsTypeDisplayName: $"Fetching {OpsType.ToString().ToSpaceDelimitedString()}...");
            // A null reply gives empty split lists here, while the raw result, null or not, goes
            // back to PagedListVm, whose SetItems turns null into an empty list.
            AllProductTasks = tasks?.ToList() ?? new List<ProductTaskDto>();
            AmbientProductTasks = AllProductTasks.Where(t => t.ProductVariant.StoreLocationType is StoreLocationType.Ambient or StoreLocationType.Rack).ToList();
            FrozenProductTasks = AllProductTasks.Where(t => t.ProductVariant.StoreLocationType == StoreLocationType.Freezer).ToList();
            PerishableProductTasks = AllProductTasks.Where(t => t.ProductVariant.StoreLocationType == StoreLocationType.Perishable).ToList();
            return tasks;
        }

        protected override string SearchableText(ProductTaskDto item) =>
            $"{item.ProductVariant.Name} {item.ProductVariant.ProductVariantId} {item.ContextualLocation}";

        /// <summary>
        /// Groups the current page by store location type name, so each group holds only that
        /// page's rows.
        /// </summary>
        protected override void ShowPage(List<ProductTaskDto> items) =>
            FilteredProductTasks = items.ObservableCollectionFromGroupBy(t => t.ProductVariant.StoreLocationType.ToString().ToSpaceDelimitedString());

        /// <summary>
        /// A list handed in ends a pull to refresh.
        /// </summary>
        [UsedImplicitly]
        private void OnProductTasksChanged()
        {
            // A handed-in list replaces the items and shows the first page. It does not refill the
            // split lists, which only Load sets.
            SetItems(ProductTasks);
            // A handed-in list ends any pull to refresh in progress.
            IsRefreshing = false;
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
            await OpenNextPage(item);
        }

        private async Task OpenNextPage(ProductTaskDto item)
        {
            switch (OpsType)
            {
                // These three operations open shelf distribution with only the tapped task.
                case WarehouseOpsType.ImportShelving:
                case WarehouseOpsType.ProductShelving:
                case WarehouseOpsType.ReturnReshelving:
                    await App.Current.NavigateTo(new ProductToShelfDistributionPage(new ProductToShelfDistributionVm(_warehouse, OpsType, item)));
                    break;
                case WarehouseOpsType.Rebalancing:
                    // Rebalancing also passes every loaded task of the same variant, taken from
                    // AllProductTasks. For example, one variant listed as three rows gives a list
                    // of three, even when search or paging hides some of them.
                    await App.Current.NavigateTo(new ProductToShelfDistributionPage(new ProductToShelfDistributionVm(_warehouse, OpsType, item,
                        AllProductTasks.Where(t => t.ProductVariant.ProductVariantId == item.ProductVariant.ProductVariantId).ToList())));
                    break;
                case WarehouseOpsType.Sorting:
                    // Sorting and export sorting get only the product variant; their pages load
                    // the rest themselves.
                    await App.Current.NavigateTo(new ProductSortingPage(new ProductSortingVM(_warehouse, item.ProductVariant)));
                    break;
                case WarehouseOpsType.ExportSorting:
                    await App.Current.NavigateTo(new ExportSortingPage(new ExportSortingVm(_warehouse, item.ProductVariant)));
                    break;
                default:
                    // Any other operation locks first, and when no things come back no page opens.
                    var things = await LockThings(item);
                    if (things == null)
                        return;
                    // The two frozen perishable operations also fetch the warehouse's freezer
                    // shelves; a null reply gives an empty shelf list.
                    if (OpsType is WarehouseOpsType.FrozenPerishableShelfTransfer or WarehouseOpsType.FrozenPerishableShelving)
                    {
                        var shelves = await FarmRequests.GetShelvesInWarehouse(_warehouse.Id, StoreLocationType.Freezer);
                        await App.Current.NavigateTo(new ReportFrozenPerishableTransferPage(_warehouse, things, shelves?.ToList() ?? new List<ShelfDto>(), things.Things.Count));
                    }
                    else
                        await App.Current.NavigateTo(new ReportThingsActionPage(_warehouse, things, things.Things.Count));
                    break;
            }
        }

        /// <summary>
        /// Locks the row's things for this user; the lock is released when the list appears
        /// again.
        /// </summary>
        private async Task<HomogeneousThingsDto> LockThings(ProductTaskDto item)
        {
            // Locks the row's own ThingState rather than ThingStateFor(OpsType). The lock held on
            // App.Current is sent and is replaced by the returned variant and state in the same
            // statement.
            HomogeneousThingsDto things;
            (things, App.Current.LockedProductVariantId, App.Current.LockedThingsState) =
                await FarmRequests.LockAndGetThingsInStateForProductAtWarehouse(item.ThingState, _warehouse.Id,
                    item.ProductVariant.ProductVariantId, false, false, item.ContextualLocation,
                    lockedProductVariantId: App.Current.LockedProductVariantId, lockedState: App.Current.LockedThingsState);
            return things;
        }
    }
}
