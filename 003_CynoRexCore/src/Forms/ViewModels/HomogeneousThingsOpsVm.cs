/*
 * Backs the page for one shipment's things in a given state at a warehouse. The constructor fixes
 * the shipment header, the slot name and the per-area count summaries from the task it is given.
 * LockTaskAndFetchThingsCollections asks the server to lock the shipment and return its things,
 * which are then grouped by formatted shelf location. RefreshCommand reruns that same call, so
 * each refresh repeats the lock request, and the unlock flag decides whether the lock is recorded
 * on App.Current.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CynoRex.Core.Forms.Converters;
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// One shipment's things in the given state, grouped by where they are, for the user to act
    /// on product by product.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class HomogeneousThingsOpsVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly ThingState _thingsState;
        /// <summary>
        /// Passed unchanged to the server request on every fetch, including refreshes.
        /// </summary>
        private readonly bool _lockShipment;
        private readonly bool _unlockShipment;

        /// <param name="lockShipment">Take the shipment over even when another employee holds it.</param>
        /// <param name="unlockShipment">Release the shipment when its list page shows again.</param>
        public HomogeneousThingsOpsVm(WarehouseDtoForWhOps warehouse, ShipmentTaskDtoWithTimer shipmentTask, ThingState thingsState,
            bool lockShipment, bool unlockShipment)
        {
            _warehouse = warehouse;
            _thingsState = thingsState;
            _lockShipment = lockShipment;
            _unlockShipment = unlockShipment;
            ShipmentTask = shipmentTask;
            DeliverySlot = ShipmentOpsManager.SlotName(shipmentTask.DeliverySlot);
            // Pull to refresh reruns the lock-and-fetch and clears IsRefreshing only after it
            // finishes, so the spinner covers the whole request.
            RefreshCommand = new Command(async () =>
            {
                await LockTaskAndFetchThingsCollections();
                IsRefreshing = false;
            });

            // A task with no counts is treated as empty: every summary is blank and the summary
            // bar is hidden.
            var counts = shipmentTask.LocationCounts ?? new Dictionary<string, int>();
            // Only a positive count yields text. For example, Rack 3 and Frozen 0 give "Rack: 3"
            // and "". The keys must match these exact area names.
            string Summary(string area) => counts.TryGetValue(area, out var count) && count > 0 ? $"{area}: {count}" : "";
            RackSummary = Summary("Rack");
            PerishableSummary = Summary("Perishable");
            MarketPurchaseSummary = Summary("MarketPurchase");
            ImportSummary = Summary("Import");
            FrozenSummary = Summary("Frozen");
            // Any positive count shows the bar, even one under a key that none of the five
            // summaries reads.
            ShowShipmentSummary = counts.Values.Any(count => count > 0);
        }

        public ShipmentTaskDtoWithTimer ShipmentTask { get; }
        public string DeliverySlot { get; }
        public bool ShowEmployeePerformance { get; set; } = true;
        public EmployeePerformanceTrackingVm PerformanceTrackingVm { get; } = new();

        public bool IsLoading { get; set; }
        public bool IsRefreshing { get; set; }
        public bool NoItemsToShow { get; set; }
        public Command RefreshCommand { get; }
        public ObservableCollection<ObservableGrouping<string, HomogeneousThingsDto>> GroupedHomogeneousThingsCollections { get; set; } = new();
        public HomogeneousThingsDto SelectedHomogeneousThingsCollection { get; set; }

        public bool ShowShipmentSummary { get; }
        public string RackSummary { get; }
        public string PerishableSummary { get; }
        public string MarketPurchaseSummary { get; }
        public string ImportSummary { get; }
        public string FrozenSummary { get; }
        /// <summary>
        /// Fixed hex colours, one per area, for the summary chips.
        /// </summary>
        public string RackColour => "#3F51B5";
        public string PerishableColour => "#4CAF50";
        public string MarketPurchaseColour => "#FF9800";
        public string ImportColour => "#9C27B0";
        public string FrozenColour => "#03A9F4";

        /// <summary>
        /// Takes the shipment for this user on the server and loads its things, grouped by
        /// location. Nothing loaded (refused, or none left) gives an empty list.
        /// </summary>
        public async Task LockTaskAndFetchThingsCollections()
        {
            IsLoading = true;
            // A null reply becomes an empty list, so the grouping and NoItemsToShow below still
            // run.
            var things = await FarmRequests.LockAndGetThingsInStateForShipmentAtWarehouse(ShipmentTask.ShipmentId, _thingsState,
                _warehouse.Id, _lockShipment) ?? new List<HomogeneousThingsDto>();
            // The shipment and state go to App.Current only when this page is meant to release the
            // lock later. They are written even when the fetch returned nothing.
            if (_unlockShipment)
            {
                App.Current.LockedShipmentId = ShipmentTask.ShipmentId;
                App.Current.LockedThingsState = _thingsState;
            }
            // Entries with no things are dropped before grouping, so no location shows an empty
            // entry and an all-empty reply sets NoItemsToShow.
            GroupedHomogeneousThingsCollections = things
                .Where(t => t.Things.Count > 0)
                .ObservableCollectionFromGroupBy(t => FormatShelfLocation.Format(t.Location, t.Room, t.Floor));
            NoItemsToShow = GroupedHomogeneousThingsCollections.Count == 0;
            IsLoading = false;
        }
    }
}
