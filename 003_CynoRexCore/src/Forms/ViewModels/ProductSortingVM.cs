/*
 * Backs a sorting screen that spreads one product variant's things from a source warehouse across
 * destination warehouses. SetupWarehouseDistribution locks and loads the things grouped by
 * destination warehouse id, resolves each id to a warehouse record, and publishes ordered pairs of
 * warehouse and toggleable group, plus a total thing count, for binding. Each property setter
 * skips equal values and otherwise sends its change notification through an interceptor. The
 * constructor must run first, since it stores the source warehouse and builds the request helper
 * that setup uses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Fulfillment;

namespace CynoRex.Core.Forms.ViewModels
{
    public class ProductSortingVM : INotifyPropertyChanged
    {
        private ObservableCollection<Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle>> _warehousesAndHomoThings;
        private Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle> _selectedItem;
        private int _totalCount;
        private ProductVariantDto _productVariant;

        public ObservableCollection<Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle>> WarehousesAndHomoThings
        {
            get { return _warehousesAndHomoThings; }
            set
            {
                if (Equals(_warehousesAndHomoThings, value))
                    return;
                _warehousesAndHomoThings = value;
                OnPropertyChanged(nameof(WarehousesAndHomoThings));
            }
        }

        public Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle> SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (_totalCount == value)
                    return;
                _totalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }

        public ProductVariantDto ProductVariant
        {
            get { return _productVariant; }
            set
            {
                if (Equals(_productVariant, value))
                    return;
                _productVariant = value;
                OnPropertyChanged(nameof(ProductVariant));
            }
        }

        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly FarmRequests _farmRequests;

        /// <summary>
        /// ProductVariant is assigned through its property, so it raises a notification. The
        /// request helper reads App.Current state, so the app must be set up before this view model
        /// is built.
        /// </summary>
        public ProductSortingVM(WarehouseDtoForWhOps warehouse, ProductVariantDto productVariant)
        {
            ProductVariant = productVariant;
            _warehouse = warehouse;
            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
        }

        public async Task SetupWarehouseDistribution()
        {
            // If the locked result is empty, the call below pops the page but still returns the
            // empty dictionary. Setup then goes on and publishes an empty list with TotalCount 0.
            var homoThingsToBeDistributed = await LockAndGetThingsAndDistributionInIncomingZoneStateForProductAtWarehouse(_warehouse.Id, ProductVariant.ProductVariantId);
            if (homoThingsToBeDistributed == null)
                return;
            var warehouses = await _farmRequests.GetRecipientWarehousesForNonPerishableSourcingWarehouse(_warehouse.Id);
            // ToDictionary throws if the service returns two warehouses with the same id.
            var warehouseIdsToWarehouses = warehouses.ToDictionary(w => w.Id, w => w);
            // Destinations that are not among the recipient warehouses are fetched one by one.
            // This gives every key a warehouse entry before the indexer lookup below, which would
            // throw on a missing key.
            var missingWarehouseIds = homoThingsToBeDistributed.Select(kv => kv.Key).Where(id => !warehouseIdsToWarehouses.ContainsKey(id)).ToList();
            foreach (var whId in missingWarehouseIds)
            {
                var w = await _farmRequests.GetWarehouseById(whId);
                warehouseIdsToWarehouses[whId] = w;
            }

            // Groups are ordered by warehouse id, so keys 7 and 3 show as 3 then 7. Every toggle
            // starts false.
            WarehousesAndHomoThings = new ObservableCollection<Tuple<WarehouseDtoForWhOps, HomogeneousThingsDtoWithToggle>>(
                homoThingsToBeDistributed.ToList().OrderBy(kvPair => kvPair.Key)
                    .Select(kvPair => Tuple.Create(warehouseIdsToWarehouses[kvPair.Key], new HomogeneousThingsDtoWithToggle { HomogeneousThingsDto = kvPair.Value, Toggle = false })));
            // For example, groups holding 2 and 5 things give a TotalCount of 7.
            TotalCount = WarehousesAndHomoThings.Sum(t => t.Item2.HomogeneousThingsDto.Things.Count);
        }

        /// <summary>
        /// overrideAssignment is passed unchanged to the lock request.
        /// </summary>
        public async Task<Dictionary<int, HomogeneousThingsDto>> LockAndGetThingsAndDistributionInIncomingZoneStateForProductAtWarehouse(int warehouseId, int productVariantId, bool overrideAssignment = false)
        {
            var homoThingsToBeDistributed = await _farmRequests.LockAndGetThingsAndDistributionInIncomingZoneStateForProductAtWarehouse(warehouseId, productVariantId, overrideAssignment);
            if (homoThingsToBeDistributed.Count == 0)
            {
                await App.Current.PopPage();
                return homoThingsToBeDistributed;
            }

            // The Count check above guarantees First has an element here. The variant id stored
            // app-wide comes from the first group's variant.
            App.Current.LockedProductVariantId = homoThingsToBeDistributed.Values.First().ProductVariant.ProductVariantId;
            return homoThingsToBeDistributed;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The interceptor receives the raising action as a callback, so whether and when
            // PropertyChanged fires is left to it.
            PropertyChangedNotificationInterceptor.Intercept(this, () => RaisePropertyChanged(propertyName), propertyName);
        }

        /// <summary>
        /// Pairs a group of things with a selection flag for the list.
        /// </summary>
        public class HomogeneousThingsDtoWithToggle
        {
            public HomogeneousThingsDto HomogeneousThingsDto { get; set; }
            public bool Toggle { get; set; }
        }
    }
}
