/*
 * Loads and presents the things a warehouse holds for export of one product variant, grouped by
 * the recipient warehouse each group goes to. SetupWarehouseDistribution must run first: it locks
 * and fetches the things, records the locked variant id on the app, closes the page when nothing
 * comes back, and otherwise builds the grouped list and its total. GetThingsToReportForSorting
 * then flattens that list into one entry per thing for reporting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using CynoRex.Core.Requests;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Fulfillment;
using System.Linq;
using System.Threading.Tasks;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// This attribute makes the property setters raise change notifications, so assigning the list
    /// and TotalCount after the async load refreshes bound views.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ExportSortingVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;

        private readonly FarmRequests _farmRequests;

        /// <summary>
        /// Warehouse Id to distribution of things
        /// to be exported(sorted) from this current warehouse
        /// </summary>
        public ObservableCollection<Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle>> WarehousesAndHomoThings { get; set; }

        public Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle> SelectedItem { get; set; }

        public int TotalCount { get; set; }

        public ProductVariantDto ProductVariant { get; set; }

        public ExportSortingVm(WarehouseDtoForWhOps warehouse,
            ProductVariantDto productVariant)
        {
            _warehouse = warehouse;
            this.ProductVariant = productVariant;

            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
        }

        /// <summary>
        /// On assumptions of the current warehouse giving away things
        /// of the same product variant, this call would retrieve
        /// and setup list of distribution of it's things
        /// by recipient warehouses for export(product).
        /// </summary>
        public async Task SetupWarehouseDistribution()
        {
            // The two states are combined as flags, so things in either state are returned.
            var result = await _farmRequests
                .LockAndGetThingsAndDistributionInStateForExportProductAtWarehouse(
                    ThingState.HeldInUnboxingZoneForExport | ThingState.ReservedInUnboxingZoneForExport,
                    _warehouse.Id, ProductVariant.ProductVariantId, false, 0);

            var homoThingsToBeDistributed = result.thingsToBeExportedToDistributedWarehouse;

            // This is set before the null check, so the locked id is recorded even when the page
            // is then closed.
            App.Current.LockedProductVariantId = result.lockedProductVariantId;

            // Null means nothing to distribute; the page is popped and WarehousesAndHomoThings
            // stays unset.
            if (homoThingsToBeDistributed == null)
            {
                await App.Current.PopPage();
                return;
            }

            var distributionOfWarehouses = await _farmRequests.GetImportWarehousesForExportWarehouse(_warehouse.Id);

            // ToDictionary throws on duplicate ids, and the lookup below throws if a recipient key
            // has no matching warehouse.
            var warehouseIdsToWarehouses = distributionOfWarehouses.ToDictionary(w => w.Id, w => w);

            // Rows are ordered by recipient warehouse id, so keys 7 and 3 give row 3 then row 7;
            // every Toggle starts false.
            WarehousesAndHomoThings = new ObservableCollection<Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle>>(
                homoThingsToBeDistributed
                    .ToList().OrderBy(kvPair => kvPair.Key).Select(kvPair => Tuple.Create(warehouseIdsToWarehouses[kvPair.Key],
                        new HomogeneousThingsDtoWithToggle
                        { HomogeneousThingsDto = kvPair.Value, Toggle = false }))
            );

            // For example, groups of 2 and 5 things give TotalCount 7.
            TotalCount = WarehousesAndHomoThings.Sum(t => t.Item2.HomogeneousThingsDto.Things.Count);
        }

        public List<ThingWithWarehouseIdDto> GetThingsToReportForSorting()
        {
            // Toggle is not consulted, so every thing in every row is reported; this fails with a
            // null collection if setup returned early.
            return WarehousesAndHomoThings.SelectMany(wh => wh.Item2.HomogeneousThingsDto.Things.Select(t => new ThingWithWarehouseIdDto()
            {
                ThingId = t.ThingId,
                Version = t.Version,
                WarehouseId = wh.Item1.Id
            })).ToList();
        }

        public class HomogeneousThingsDtoWithToggle
        {
            public HomogeneousThingsDto HomogeneousThingsDto { get; set; }

            public bool Toggle { get; set; }
        }
    }
}
