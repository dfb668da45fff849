/*
 * Builds the list of shelves and quantities that staff pick from to place or move one product
 * variant, and opens the action page for the chosen row. Reset fills
 * ProductWithShelvesAndQuantities in one of three ways, chosen by OpsType: from the task list
 * passed in for rebalancing, from the import-shelving lock request, or from the state-based lock
 * request through LockAndGetThingsInStateForProductAtWarehouse. Both lock requests record the
 * locked variant id and state on App.Current. The fetched groups are kept in HomogeneousThings and
 * HomogeneousThingsWithoutShelfAssignment for OnSelectedItemChanged to hand on, so outside
 * rebalancing Reset must run before a row is picked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Forms.Shared.ViewModels;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using CynoRex.Core.Requests;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The PropertyChanged weaver raises change notifications for the auto-properties. By its
    /// naming convention it also calls OnSelectedItemChanged and OnIsRefreshingChanged when
    /// SelectedItem and IsRefreshing change.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ProductToShelfDistributionVm : BaseVm
    {
        private readonly FarmRequests _farmRequests;
        private readonly WarehouseDtoForWhOps _warehouse;

        /// <summary>
        /// Decides both how Reset builds the rows and which group and arguments a selection passes
        /// to ReportThingsActionPage.
        /// </summary>
        public WarehouseOpsType OpsType { get; }

        /// <summary>
        /// Group whose ActionArgOptions offer ShelvedByStaff targets; set by Reset outside
        /// rebalancing and passed on when a shelf row is picked.
        /// </summary>
        public HomogeneousThingsDto HomogeneousThings { get; set; }

        /// <summary>
        /// Group whose things can be moved to the import overflow zone; only filled in
        /// ImportShelving mode.
        /// </summary>
        public HomogeneousThingsDto HomogeneousThingsWithoutShelfAssignment { get; set; }

        public ProductTaskDto ItemToOperateOn { get; set; }

        /// <summary>
        /// Must be given when OpsType is Rebalancing, since Reset enumerates it there without a
        /// null check.
        /// </summary>
        private List<ProductTaskDto> RebalancingProductList { get; set; }

        public ProductToShelfDistributionVm(WarehouseDtoForWhOps warehouse, WarehouseOpsType opsType, ProductTaskDto itemToOperateOn,
            List<ProductTaskDto> productTaskList = null)
        {
            OpsType = opsType;
            ItemToOperateOn = itemToOperateOn;
            _warehouse = warehouse;
            RefreshCommand = new Command(async () => { await Reset(); });
            RebalancingProductList = productTaskList;
            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
        }

        public Command RefreshCommand { get; set; }

        /// <summary>
        /// Set back to false at once by OnIsRefreshingChanged; IsLoading tracks the real load.
        /// </summary>
        public bool IsRefreshing { get; set; }

        public bool IsLoading { get; set; }

        public ObservableCollection<ShelfDisplay> ProductWithShelvesAndQuantities { get; set; }

        public ShelfDisplay SelectedItem { get; set; }

        public async Task Reset()
        {
            IsLoading = true;
            // Rebalancing makes no server call: each task becomes one row, largest quantity first.
            if (OpsType == WarehouseOpsType.Rebalancing)
            {
                ProductWithShelvesAndQuantities = new ObservableCollection<ShelfDisplay>
                (RebalancingProductList.OrderByDescending(ptd => ptd.Quantity)
                    .Select(ptd => new ShelfDisplay
                    {
                        ProductVariant = ptd.ProductVariant,
                        Location = ptd.ContextualLocation,
                        Room = ptd.Room,
                        Floor = ptd.Floor,
                        Quantity = ptd.Quantity,
                        ShelfZone = ptd.ShelfZone
                    }).ToList());
            }
            else
            {
                if (OpsType == WarehouseOpsType.ImportShelving)
                {
                    // The deconstruction stores the lock's variant id and state on App.Current
                    // along with the returned groups.
                    IList<HomogeneousThingsDto> things;
                    (things, App.Current.LockedProductVariantId, App.Current.LockedThingsState) =
                            await _farmRequests.LockAndGetThingsInImportShelvingForProductAtWarehouse(_warehouse.Id,
                                ItemToOperateOn.ProductVariant.ProductVariantId, false, 0, null);

                    // Cleared before the empty check so an empty result shows no rows from an
                    // earlier load.
                    ProductWithShelvesAndQuantities = new ObservableCollection<ShelfDisplay>();

                    if (things == null || things.Count == 0)
                    {
                        IsLoading = false;
                        return;
                    }

                    ProductVariantDto productVariant = things.FirstOrDefault()?.ProductVariant;
                    // SingleOrDefault throws if more than one group offers ShelvedByStaff, and
                    // gives null if none does; null yields no shelf rows.
                    HomogeneousThings = things.Where(ht => ht.ActionArgOptions.ContainsKey(ThingAction.ShelvedByStaff)).SingleOrDefault();

                    // Each option is a pipe-separated string read as location, room, floor, zone
                    // and quantity, so "A1|R2|F1|Z3|5" gives a row at A1 with quantity 5. Fewer
                    // than five parts or a non-numeric quantity throws.
                    List<ShelfDisplay> shelfDisplays = HomogeneousThings != null ? HomogeneousThings.ActionArgOptions[ThingAction.ShelvedByStaff]
                        .Select(sa => sa.Split('|'))
                        .Select(ss => new ShelfDisplay
                        {
                            ProductVariant = productVariant,
                            Location = ss[0],
                            Room = ss[1],
                            Floor = ss[2],
                            ShelfZone = ss[3],
                            Quantity = int.Parse(ss[4])
                        }).ToList() : new List<ShelfDisplay>();

                    // As above, SingleOrDefault throws if two groups allow the overflow move.
                    HomogeneousThingsWithoutShelfAssignment = things.Where(ht => ht.AvailableActions.Contains(ThingAction.MovedToImportOverflowZoneByStaff)).SingleOrDefault();

                    // A null group makes the comparison false, so no overflow row is added.
                    if (HomogeneousThingsWithoutShelfAssignment?.Things.Count > 0)
                    {
                        // Synthetic row; OnSelectedItemChanged matches this exact Location text to
                        // route the pick to the overflow group.
                        shelfDisplays.Add(new ShelfDisplay
                        {
                            ProductVariant = productVariant,
                            Location = "Import Overflow Zone",
                            Quantity = HomogeneousThingsWithoutShelfAssignment.Things.Count
                        });
                    }

                    ProductWithShelvesAndQuantities = new ObservableCollection<ShelfDisplay>(shelfDisplays);
                }
                else
                {
                    HomogeneousThings = await LockAndGetThingsInStateForProductAtWarehouse(
                        (SimpleThingState)ItemToOperateOn.ThingState, _warehouse, ItemToOperateOn.ProductVariant.ProductVariantId);

                    // Three outcomes: no group gives an empty list; ShelvedByStaff options give
                    // one row per option, parsed as in import shelving; otherwise a single "N/A"
                    // row with quantity 0 shows that no shelf is available.
                    ProductWithShelvesAndQuantities = HomogeneousThings != null
                        ? HomogeneousThings.ActionArgOptions.GetOrDefault(ThingAction.ShelvedByStaff)?.Any() == true
                            ? new ObservableCollection<ShelfDisplay>(HomogeneousThings.ActionArgOptions[ThingAction.ShelvedByStaff]
                                .Select(s =>
                                {
                                    string[] i = s.Split('|');
                                    return new ShelfDisplay
                                    {
                                        ProductVariant = HomogeneousThings.ProductVariant,
                                        Location = i[0],
                                        Room = i[1], Floor = i[2],
                                        ShelfZone = i[3],
                                        Quantity = int.Parse(i[4])
                                    };
                                }))
                            : new ObservableCollection<ShelfDisplay>(new List<ShelfDisplay>
                            {
                                new ShelfDisplay
                                {
                                    ProductVariant = HomogeneousThings.ProductVariant,
                                    Location = "N/A",
                                    Quantity = 0
                                }
                            })
                        : new ObservableCollection<ShelfDisplay>();
                }
            }

            IsLoading = false;
        }

        /// <summary>
        /// Sends the variant id and state currently locked on App.Current with the request, then
        /// stores the ones returned. Returns null when nothing came back.
        /// </summary>
        public async Task<HomogeneousThingsDto> LockAndGetThingsInStateForProductAtWarehouse(ThingState state, WarehouseDtoForWhOps warehouse,
            int productVariantId, bool overrideAssignment = false, string contextualLocation = "")
        {
            // An empty location is the Reset path for the whole variant; the rebalancing selection
            // passes the picked row's location.
            bool isContextualLocationEmpty = string.IsNullOrWhiteSpace(contextualLocation);

            HomogeneousThingsDto homogeneousThings;
            (homogeneousThings, App.Current.LockedProductVariantId, App.Current.LockedThingsState) =
                await _farmRequests.LockAndGetThingsInStateForProductAtWarehouse(state, warehouse.Id, productVariantId, overrideAssignment,
                    false, contextualLocation, lockedProductVariantId: App.Current.LockedProductVariantId,
                    lockedState: App.Current.LockedThingsState);

            if (homogeneousThings == null)
            {
                // Only the Reset path leaves the page; on the selection path the caller shows its
                // own toast.
                if (isContextualLocationEmpty)
                    await App.Current.PopPage();

                return null;
            }

            if (!ThingState.InImportBasketShelvingFailed.HasAnyOverlap(state) && isContextualLocationEmpty)
            {
                // Warns when there are no action options or the ShelvedByStaff list is empty, but
                // still returns the group so Reset can show its "N/A" row.
                if (!homogeneousThings.ActionArgOptions.Any() ||
                    (homogeneousThings.ActionArgOptions.ContainsKey(ThingAction.ShelvedByStaff) && !homogeneousThings.ActionArgOptions[ThingAction.ShelvedByStaff].Any()))
                    UserDialogs.Instance.Toast(
                        "No Empty Shelves For These Products Or Shelf Not Assigned. Contact Store In Charge");
            }

            return homogeneousThings;
        }

        /// <summary>
        /// Called only by the weaver, hence the attribute.
        /// </summary>
        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            // The weaver also calls this when the selection is cleared.
            if (SelectedItem == null)
                return;

            if (OpsType == WarehouseOpsType.Rebalancing)
            {
                // Rebalancing locks the excess things at the picked shelf itself rather than
                // reusing data from Reset.
                HomogeneousThingsDto homogeneousThingsDto = await LockAndGetThingsInStateForProductAtWarehouse(ThingState.ExcessAvailableInShelf,
                    _warehouse, SelectedItem.ProductVariant.ProductVariantId, overrideAssignment: false,
                    contextualLocation: SelectedItem.Location);

                if (homogeneousThingsDto != null)
                {
                    // Offers every returned thing; a null Things list counts as 0.
                    await App.Current.NavigateTo(new ReportThingsActionPage(_warehouse, homogeneousThingsDto,
                        homogeneousThingsDto.Things?.Count ?? 0, null, false));
                }
                else
                    UserDialogs.Instance.Toast("App Error, Try Again");
            }
            else if (OpsType == WarehouseOpsType.ImportShelving)
            {
                // Only the synthetic overflow row goes to the overflow group; any other row uses
                // the shelving group with the row's location as argument.
                if (SelectedItem.Location == "Import Overflow Zone" && HomogeneousThingsWithoutShelfAssignment != null)
                {
                    await App.Current.NavigateTo(new ReportThingsActionPage(_warehouse, HomogeneousThingsWithoutShelfAssignment,
                        SelectedItem.Quantity, _ => Task.FromResult(new object[] { SelectedItem.Location }), false));
                }
                else
                {
                    await App.Current.NavigateTo(new ReportThingsActionPage(_warehouse, HomogeneousThings,
                        SelectedItem.Quantity, _ => Task.FromResult(new object[] { SelectedItem.Location }), true));
                }
            }
            else
            {
                await App.Current.NavigateTo(new ReportThingsActionPage(_warehouse, HomogeneousThings, SelectedItem.Quantity,
                    _ => Task.FromResult(new object[] { SelectedItem.Location }), true));
            }
        }

        [UsedImplicitly]
        private void OnIsRefreshingChanged()
        {
            // Switches the pull-to-refresh spinner off as soon as it turns on.
            IsRefreshing = false;
        }
    }
}
