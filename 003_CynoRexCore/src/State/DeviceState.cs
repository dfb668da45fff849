/*
 * Holds the signed-in device's session state for a warehouse-operations app: the selected
 * warehouse and metro area, the app version, lazily built HTTP clients, and a picking-incentive
 * counter. The Can* feature flags combine the warehouse's type and sorting-hub status with
 * HasPermission, which looks up the user's permission strings under the global key 0 and then
 * under the warehouse's id. These flags are computed on read, so the Warehouse setter passes each
 * flag's name to Update so that dependents re-read them. The incentive setters do the same for the
 * derived target and incentive values. Every setter returns early when the value is unchanged, so
 * a repeated assignment fires no Update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Egg.Forms.Shared.Extensions;
using Egg.Forms.Shared.Net;
using Egg.Forms.Shared.State;
using Egg.Grocery.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Bcl;

namespace CynoRex.Core.State
{
    /// <summary>
    /// Extends BaseDeviceState, whose CurrentUser and Update members the permission checks and
    /// property setters below rely on.
    /// </summary>
    public class DeviceState : BaseDeviceState
    {
        /// <summary>
        /// Permission-dictionary key whose entry applies in every warehouse; HasPermission and
        /// HasWarehousePermission consult it alongside the selected warehouse's own id.
        /// </summary>
        public const int GlobalPermissionsKey = 0;
        public const string MetropolitanAreaKey = "METRO";
        public const string WarehouseKey = "WAREHOUSE";

        /// <summary>
        /// Permission strings are matched exactly with Contains against the user's permission
        /// lists; a new constant must also be added to AllPermissions to count in the "at least one
        /// permission" checks.
        /// </summary>
        public const string WarehouseOpsAppReadAccess = "WarehouseOpsAppReadAccess";
        public const string WarehouseOpsAppWriteAccess = "WarehouseOpsAppWriteAccess";
        public const string ViewOpsConsolePermission = "ViewOpsConsole";
        public const string OrderPickingPermission = "PerformOrderPicking";
        public const string StockAuditPermission = "PerformStockAudit";
        public const string MergePurchasesPermission = "PerformPurchaseItemMerging";
        public const string ImportShelvingPermission = "PerformImportShelving";
        public const string StockSortPermission = "PerformStockSortingInIncomingZone";
        public const string StockShelvePermission = "PerformStockShelvingFromTransferZone";
        public const string FrozenPerishableShelfTransferPermission = "FrozenPerishableShelfTransfer";
        public const string ReshelveReturnsPermission = "PerformReturnsReshelving";
        public const string MarketPurchasePermission = "PerformMarketPurchase";
        public const string AuditFlaggedShelvesPermission = "AuditFlaggedShelves";
        public const string ReceiveRecallItemsPermission = "ReceiveRecallItems";
        public const string ReceiveRecycleItemsPermission = "ReceiveRecycleItems";
        public const string ProcessRecycleItemsPermission = "ProcessRecycleItems";
        public const string ProcessReturnItemsPermission = "ProcessReturnItems";
        public const string AccessSortingHub = "AccessSortingHub";
        public const string ReceiveAndSortPackages = "ReceiveAndSortPackages";
        public const string PerformStockRebalance = "PerformStockRebalance";
        public const string CartonPickingPermission = "PerformCartonPicking";
        public const string ManageUnpackedLeftoversPermission = "ManageUnpackedLeftovers";
        public const string CartonShelvingPermission = "PerformCartonShelving";
        public const string ExportPickingPermission = "PerformExportPicking";
        public const string SortExportProductsPermission = "SortExportProducts";
        public const string DispatchExportProductsPermission = "DispatchExportProducts";
        public const string CrossDockManagementPermission = "ManageCrossDock";
        public const string IntraDispatchPickingPermission = "PerformIntraDispatchPicking";
        public const string IntraDispatchMergingPermission = "PerformIntraDispatchMerging";
        public const string IntraDispatchReturnsPermission = "PerformIntraDispatchReturns";
        public const string PerformActionOnPurchasedItemsPermission = "PerformActionOnPurchasedItems";
        public const string PerformActionOnPurchasedResidueItemsPermission = "PerformActionOnPurchasedResidueItems";
        public const string ManageVendorReplacementPermission = "ManageVendorReplacement";

        /// <summary>
        /// Set of every permission string the app recognizes;
        /// HasAtLeastOnePermissionForPermissionKey counts only entries found here, so a user
        /// holding only unrelated strings for a key is treated as having none.
        /// </summary>
        public static HashSet<string> AllPermissions = new HashSet<string>
        {WarehouseOpsAppReadAccess, WarehouseOpsAppWriteAccess,
        ViewOpsConsolePermission, OrderPickingPermission, StockAuditPermission, MergePurchasesPermission,
            ImportShelvingPermission, StockSortPermission,
        StockShelvePermission, FrozenPerishableShelfTransferPermission, ReshelveReturnsPermission, MarketPurchasePermission, AuditFlaggedShelvesPermission,
            ReceiveRecallItemsPermission, ReceiveRecycleItemsPermission,
        ProcessRecycleItemsPermission, ProcessReturnItemsPermission, AccessSortingHub, ReceiveAndSortPackages,
            PerformStockRebalance, CartonPickingPermission, ManageUnpackedLeftoversPermission,
        CartonShelvingPermission, ExportPickingPermission, SortExportProductsPermission, DispatchExportProductsPermission,
            CrossDockManagementPermission, IntraDispatchPickingPermission,
            IntraDispatchMergingPermission, IntraDispatchReturnsPermission,
        PerformActionOnPurchasedItemsPermission, PerformActionOnPurchasedResidueItemsPermission, ManageVendorReplacementPermission
        };

        /// <summary>
        /// Read and write access depend only on permissions. HasPermission still reads Warehouse.Id
        /// when the global entry lacks the string, so these values can change with the selected
        /// warehouse.
        /// </summary>
        public bool CanReadData => HasPermission(WarehouseOpsAppReadAccess);

        public bool CanWriteData => HasPermission(WarehouseOpsAppWriteAccess);

        public bool CanAccessSortingHub => HasPermission(AccessSortingHub);
        /// <summary>
        /// Most gates follow one pattern: warehouse checks first, then HasPermission. Because
        /// &amp;&amp; short-circuits, the permission lookup runs only for a matching warehouse.
        /// Here the warehouse must be a Dispatch warehouse that is not a sorting hub.
        /// </summary>
        public bool CanAccessReceiveAndSortPackages => Warehouse.IsASortingHub() == false && Warehouse.Type == WarehouseType.Dispatch
                                                                                          && HasPermission(ReceiveAndSortPackages);
        /// <summary>
        /// Depends on the warehouse alone, with no permission check: true for a sorting hub or for
        /// any Dispatch warehouse.
        /// </summary>
        public bool CanScanPackage => (Warehouse.IsASortingHub() || 
                                       (Warehouse.Type == WarehouseType.Dispatch));

        public bool CanAccessOpsConsole => Warehouse.IsASortingHub() == false && Warehouse.Type == WarehouseType.Dispatch
                                                                               && HasPermission(ViewOpsConsolePermission);

        public bool CanPickOrderItems => Warehouse.IsASortingHub() == false && Warehouse?.Type == WarehouseType.Dispatch
                                                                             && HasPermission(OrderPickingPermission);
        
        /// <summary>
        /// The Export-warehouse gates check only the type and the permission, not sorting-hub
        /// status.
        /// </summary>
        public bool CanPickCartons => Warehouse?.Type == WarehouseType.Export && HasPermission(CartonPickingPermission);

        public bool CanManageUnpackedLeftovers => Warehouse?.Type == WarehouseType.Export
                                                  && HasPermission(ManageUnpackedLeftoversPermission);
        
        public bool CanSortExportProducts => Warehouse?.Type == WarehouseType.Export && HasPermission(SortExportProductsPermission);

        public bool CanDispatchExportProducts => false;

        public bool CanShelveCartons => Warehouse?.Type == WarehouseType.Export && HasPermission(CartonShelvingPermission);
        
        public bool CanPickExportItems => Warehouse?.Type == WarehouseType.Export && HasPermission(ExportPickingPermission);

        public bool CanShelveImportItems => Warehouse.IsASortingHub() == false && Warehouse?.Type == WarehouseType.Dispatch && HasPermission(ImportShelvingPermission);

        /// <summary>
        /// The intra-dispatch flags split by direction: picking needs a source warehouse, while
        /// merging and returns need a destination warehouse.
        /// </summary>
        public bool CanPickIntraDispatchItems => Warehouse.IsASortingHub() == false 
                                               && Warehouse.Type == WarehouseType.Dispatch 
                                               && Warehouse.IsIntraDispatchSourceWarehouse 
                                               && HasPermission(IntraDispatchPickingPermission);

        public bool CanReceiveAndMergeIntraDispatchItems => Warehouse.IsASortingHub() == false 
                                                            && Warehouse.Type == WarehouseType.Dispatch
                                                            && Warehouse.IsIntraDispatchDestinationWarehouse 
                                                            && HasPermission(IntraDispatchMergingPermission);

        public bool CanPerformIntraDispatchReturns => Warehouse.IsASortingHub() == false
                                                      && Warehouse.Type == WarehouseType.Dispatch
                                                      && Warehouse.IsIntraDispatchDestinationWarehouse
                                                      && HasPermission(IntraDispatchReturnsPermission);
        
        /// <summary>
        /// Stock audit is allowed in both Dispatch and Export warehouses, as long as the warehouse
        /// is not a sorting hub.
        /// </summary>
        public bool CanPerformStockAudit => Warehouse.IsASortingHub() == false && (Warehouse.Type == WarehouseType.Dispatch || Warehouse.Type == WarehouseType.Export)
                                                                                && HasPermission(StockAuditPermission);

        public bool CanMergePurchases => Warehouse.IsASortingHub() == false && Warehouse?.Type == WarehouseType.Dispatch
                                                                              && HasPermission(MergePurchasesPermission);

        /// <summary>
        /// Sorting, recall, recycle and cross-dock work is gated to NonPerishableSourcing
        /// warehouses.
        /// </summary>
        public bool CanPerformSorting => Warehouse.Type == WarehouseType.NonPerishableSourcing && HasPermission(StockSortPermission);

        /// <summary>
        /// Shelving is the only gate here that also accepts Pot warehouses.
        /// </summary>
        public bool CanPerformShelving => Warehouse.IsASortingHub() == false && (Warehouse.Type == WarehouseType.Dispatch || Warehouse.Type == WarehouseType.Export || Warehouse.Type == WarehouseType.Pot)
                                                                               && HasPermission(StockShelvePermission);

        public bool CanPerformFrozenPerishableShelfTransfer => Warehouse.IsASortingHub() == false
                                                               && Warehouse.Type == WarehouseType.Dispatch
                                                               && HasPermission(FrozenPerishableShelfTransferPermission);

        public bool CanPerformReturnsReshelving => Warehouse.IsASortingHub() == false && Warehouse?.Type == WarehouseType.Dispatch
                                                                                      && HasPermission(ReshelveReturnsPermission);

        public bool CanPerformMarketPurchase => Warehouse.IsASortingHub() == false && (Warehouse?.Type == WarehouseType.Dispatch ||
                                                                                       Warehouse?.Type == WarehouseType.Export) && HasPermission(MarketPurchasePermission);

        public bool CanPerformActionOnPurchasedItems => (Warehouse.IsASortingHub() == false) && (Warehouse?.Type == WarehouseType.Dispatch ||
                                                                                                 Warehouse?.Type == WarehouseType.Export) && HasPermission(PerformActionOnPurchasedItemsPermission);

        public bool CanPerformActionOnPurchasedResidueItems => Warehouse.IsASortingHub() == false
                                                               && (Warehouse?.Type == WarehouseType.Dispatch || Warehouse?.Type == WarehouseType.Export)
                                                               && HasPermission(PerformActionOnPurchasedResidueItemsPermission);

        public bool CanAuditFlaggedShelves => Warehouse.IsASortingHub() == false && (Warehouse?.Type == WarehouseType.Dispatch ||
                                                                                     Warehouse?.Type == WarehouseType.Export) && HasPermission(AuditFlaggedShelvesPermission);

        public bool CanManageRecallTransit => Warehouse?.Type == WarehouseType.NonPerishableSourcing && HasPermission(ReceiveRecallItemsPermission);


        public bool CanManageRecycleTransit => Warehouse?.Type == Egg.Shared.Domain.Fulfillment.WarehouseType.NonPerishableSourcing
                                               && HasPermission(ReceiveRecycleItemsPermission);

        public bool CanManageRecycleZone => Warehouse?.Type == Egg.Shared.Domain.Fulfillment.WarehouseType.NonPerishableSourcing && HasPermission(ProcessRecycleItemsPermission);

        public bool CanManageReturnZone => Warehouse.IsASortingHub() == false 
                                           && (Warehouse?.Type == WarehouseType.Dispatch) 
                                           && HasPermission(ProcessReturnItemsPermission);

        /// <summary>
        /// The constant PerformStockRebalance is itself the permission string passed to
        /// HasPermission.
        /// </summary>
        public bool CanPerformStockRebalance => Warehouse.IsASortingHub() == false && (Warehouse?.Type == WarehouseType.Dispatch ||
                                                                                       Warehouse?.Type == WarehouseType.Export) && HasPermission(PerformStockRebalance);

        public bool CanManageCrossDock => Warehouse?.Type == Egg.Shared.Domain.Fulfillment.WarehouseType.NonPerishableSourcing && HasPermission(CrossDockManagementPermission);

        /// <summary>
        /// Vendor replacement requires a Dispatch warehouse. Unlike the other Dispatch gates, it
        /// does not exclude sorting hubs.
        /// </summary>
        public bool CanReceiveVendorReplacement => Warehouse?.Type == WarehouseType.Dispatch
                                                   && HasPermission(ManageVendorReplacementPermission);

        private string _currentAppVersion;
        public string CurrentAppVersion
        {
            get => _currentAppVersion;
            set
            {
                // Ordinal comparison. The static string.Equals treats two nulls as equal, so
                // assigning null to an already-null version raises nothing.
                if (string.Equals(_currentAppVersion, value, System.StringComparison.Ordinal))
                    return;


                _currentAppVersion = value;
                Update(nameof(CurrentAppVersion));
            }
        }

        /// <summary>
        /// Backing fields for the lazily created clients. Each getter builds its client on first
        /// read and then reuses it, and ReInitializeEggFarmAndTransport replaces the farm and
        /// transport ones.
        /// </summary>
        private HttpClientWithState _eggTransportClient;
        public HttpClientWithState EggFarmClient => _eggFarmClient ?? (_eggFarmClient = EggApiClients.GetFarmClient(this));

        private HttpClientWithState _eggFarmClient;
        public HttpClientWithState EggTransportClient => _eggTransportClient ?? (_eggTransportClient = EggApiClients.GetTransportClient(this));

        private HttpClientWithState _appCenterClient;
        /// <summary>
        /// The app-center client is built once and is not replaced by
        /// ReInitializeEggFarmAndTransport.
        /// </summary>
        public HttpClientWithState AppCenterClient => _appCenterClient ?? (_appCenterClient = AppCenterAPI.GetClient(this));

        /// <summary>
        /// Disposes the current farm and transport clients if they were ever created, hence the ?.
        /// calls. It then builds new ones at once from this state, so later reads of EggFarmClient
        /// and EggTransportClient return the fresh instances.
        /// </summary>
        public void ReInitializeEggFarmAndTransport()
        {
            _eggFarmClient?.Dispose();
            _eggTransportClient?.Dispose();

            _eggFarmClient = EggApiClients.GetFarmClient(this);
            _eggTransportClient = EggApiClients.GetTransportClient(this);
        }
        private MetropolitanAreaDtoForWhOps _metropolitanArea;
        public MetropolitanAreaDtoForWhOps MetropolitanArea
        {
            get => _metropolitanArea;
            set
            {
                // The static object.Equals handles null on either side; otherwise the DTO's own
                // Equals decides whether the assignment counts as a change.
                if(Equals(_metropolitanArea, value))
                    return;

                _metropolitanArea = value;
                Update(nameof(MetropolitanArea));
            }
        }

        private WarehouseDtoForWhOps _warehouse;
        public WarehouseDtoForWhOps Warehouse
        {
            get => _warehouse;
            set
            {
                // The same null-tolerant equality check as MetropolitanArea, so re-assigning an
                // equal warehouse skips the whole refresh below.
                if (Equals(_warehouse, value))
                    return;

                _warehouse = value;

                // Every computed gate that reads Warehouse is re-announced here, including the
                // read and write flags through HasPermission. A new gate that depends on the
                // warehouse must be added to this list, or listeners keep its stale value.
                Update(nameof(CanReadData));
                Update(nameof(CanWriteData));

                Update(nameof(CanAccessSortingHub));
                Update(nameof(CanAccessReceiveAndSortPackages));
                Update(nameof(CanScanPackage));
                Update(nameof(CanAccessOpsConsole));
                Update(nameof(CanPickOrderItems));
                Update(nameof(CanPickCartons));
                Update(nameof(CanManageUnpackedLeftovers));
                Update(nameof(CanSortExportProducts));
                Update(nameof(CanShelveCartons));
                Update(nameof(CanPickExportItems));
                Update(nameof(CanShelveImportItems));
                Update(nameof(CanPickIntraDispatchItems));
                Update(nameof(CanReceiveAndMergeIntraDispatchItems));
                Update(nameof(CanPerformIntraDispatchReturns));
                Update(nameof(CanPerformStockAudit));
                Update(nameof(CanMergePurchases));
                Update(nameof(CanPerformSorting));
                Update(nameof(CanPerformShelving));
                Update(nameof(CanPerformFrozenPerishableShelfTransfer));
                Update(nameof(CanPerformReturnsReshelving));
                Update(nameof(CanPerformMarketPurchase));
                Update(nameof(CanPerformActionOnPurchasedItems));
                Update(nameof(CanPerformActionOnPurchasedResidueItems));
                Update(nameof(CanAuditFlaggedShelves));
                Update(nameof(CanManageRecallTransit));
                Update(nameof(CanManageRecycleTransit));
                Update(nameof(CanManageRecycleZone));
                Update(nameof(CanManageReturnZone));
                Update(nameof(CanPerformStockRebalance));
                Update(nameof(CanManageCrossDock));
                Update(nameof(CanReceiveVendorReplacement));

                // The warehouse's own name is announced last, after all the derived gates.
                Update(nameof(Warehouse));
            }
        }

        
        /// <summary>
        /// Picking-incentive inputs are the count picked, a base target and base incentive, and a
        /// step size with a per-step incentive past the base target. Each setter re-announces the
        /// derived properties that read it, before its own name.
        /// </summary>
        private int _pickedThingsCount;
        public int PickedThingsCount
        {
            get => _pickedThingsCount;
            set
            {
              if (_pickedThingsCount == value)
                    return;

                _pickedThingsCount = value;
                
                Update(nameof(PickedThingsCountCurrentTarget));
                Update(nameof(PickedThingsCountCurrentIncentive));
                Update(nameof(PickedThingsTotalIncentivesEarned));

                Update(nameof(PickedThingsCount));
            }
        }

        private int _pickedThingsCountBaseTarget;
        public int PickedThingsCountBaseTarget
        {
            get => _pickedThingsCountBaseTarget;
            set
            {
              if (_pickedThingsCountBaseTarget == value)
                    return;

                _pickedThingsCountBaseTarget = value;
                Update(nameof(PickedThingsCountCurrentTarget));
                Update(nameof(PickedThingsCountCurrentIncentive));
                Update(nameof(PickedThingsTotalIncentivesEarned));

                Update(nameof(PickedThingsCountBaseTarget));
            }
        }

        private int _pickedThingsCountTargetIncrement;
        public int PickedThingsCountTargetIncrement
        {
            get => _pickedThingsCountTargetIncrement;
            set
            {
              if (_pickedThingsCountTargetIncrement == value)
                    return;

                // The current incentive does not read the increment, so only the target and the
                // total are refreshed here.
                _pickedThingsCountTargetIncrement = value;
                Update(nameof(PickedThingsCountCurrentTarget));
                Update(nameof(PickedThingsTotalIncentivesEarned));

                Update(nameof(PickedThingsCountTargetIncrement));
            }
        }

        private decimal _pickedThingsCountBaseIncentive;
        public decimal PickedThingsCountBaseIncentive
        {
            get => _pickedThingsCountBaseIncentive;
            set
            {
              if (_pickedThingsCountBaseIncentive == value)
                    return;

                _pickedThingsCountBaseIncentive = value;
                Update(nameof(PickedThingsCountCurrentIncentive));
                Update(nameof(PickedThingsTotalIncentivesEarned));

                Update(nameof(PickedThingsCountBaseIncentive));
            }
        }

        private decimal _pickedThingsCountNextIncentive;
        public decimal PickedThingsCountNextIncentive
        {
            get => _pickedThingsCountNextIncentive;
            set
            {
              if (_pickedThingsCountNextIncentive == value)
                    return;

                _pickedThingsCountNextIncentive = value;
                Update(nameof(PickedThingsCountCurrentIncentive));
                Update(nameof(PickedThingsTotalIncentivesEarned));

                Update(nameof(PickedThingsCountNextIncentive));
            }
        }
        /// <summary>
        /// Next count to aim for. Below the base target it is the base target itself. At or above
        /// it, it is the next step boundary past the base. Example with base 100 and increment 20:
        /// a count of 50 gives 100, a count of 100 gives 120, and a count of 135 gives 140.
        /// </summary>
        public int PickedThingsCountCurrentTarget
        {
            get {
                if (PickedThingsCount >= PickedThingsCountBaseTarget)
                {
                    // A zero or negative increment would divide by zero or step backwards, so the
                    // target reads 0 once the base is reached.
                    if (PickedThingsCountTargetIncrement <= 0)
                        return 0;

                    // Integer division floors the steps completed beyond the base. At exactly the
                    // base this gives 0, so the target is one full increment above the base rather
                    // than the base itself. Example: (135 - 100) / 20 = 1, so the target is 100 +
                    // 2 × 20 = 140.
                    var numIntervalsPassed = ((PickedThingsCount - PickedThingsCountBaseTarget) / PickedThingsCountTargetIncrement); //100 should NOT return us 1;

                    return PickedThingsCountBaseTarget + (numIntervalsPassed + 1) * PickedThingsCountTargetIncrement;
                }

                return PickedThingsCountBaseTarget;
            }
        }
        /// <summary>
        /// The incentive on offer is the base incentive until the count reaches the base target,
        /// and the next incentive from then on.
        /// </summary>
        public decimal PickedThingsCountCurrentIncentive
        {
            get {
                if (PickedThingsCount >= PickedThingsCountBaseTarget)
                    return PickedThingsCountNextIncentive;

                return PickedThingsCountBaseIncentive;
            }
        }
        /// <summary>
        /// Nothing is earned below the base target. At or above it, the total is the base incentive
        /// plus the next incentive times the number of increments past the base. That number is a
        /// decimal and is not floored, so partial steps count proportionally. Example: base target
        /// 100, increment 20, base incentive 5, next incentive 2, count 130 gives 5 + (30 / 20) × 2
        /// = 8.
        /// </summary>
        public decimal PickedThingsTotalIncentivesEarned
        {
            get
            {
                if (PickedThingsCount >= PickedThingsCountBaseTarget) //we earned the base incentive once we hit our base target
                {
                    // Guards the division below, so a non-positive increment yields a total of 0
                    // even though the base target was reached.
                    if (PickedThingsCountTargetIncrement <= 0)
                        return 0;
                    
                    return PickedThingsCountBaseIncentive + (((PickedThingsCount - PickedThingsCountBaseTarget) / (decimal)PickedThingsCountTargetIncrement) * PickedThingsCountNextIncentive);
                }

                return 0;
            }
        }

        /// <summary>
        /// True when the string is in the user's global entry (key 0) or in the entry for the
        /// selected warehouse's id. The global check runs first, and Warehouse.Id is read only when
        /// that check fails. A missing key on either side counts as not granted.
        /// </summary>
        public bool HasPermission(string permissionString)
        {
            return (CurrentUser.Permissions.ContainsKey(GlobalPermissionsKey) &&
                    CurrentUser.Permissions[GlobalPermissionsKey].Contains(permissionString))
                   || (CurrentUser.Permissions.ContainsKey(Warehouse.Id) &&
                       CurrentUser.Permissions[Warehouse.Id].Contains(permissionString));
        }

        /// <summary>
        /// Whether the user holds any recognized permission for the given warehouse, through either
        /// the global entry or that warehouse's own entry.
        /// </summary>
        public bool HasWarehousePermission(int warehouseId)
        {
            return HasAtLeastOnePermissionForPermissionKey(GlobalPermissionsKey) ||
                   HasAtLeastOnePermissionForPermissionKey(warehouseId);
        }
        
        /// <summary>
        /// A missing key yields false. Otherwise the result is true if any string under that key
        /// appears in AllPermissions, so unknown strings alone don't count.
        /// </summary>
        public bool HasAtLeastOnePermissionForPermissionKey(int permissionKey)
        {
            if (CurrentUser.Permissions.ContainsKey(permissionKey))
                return CurrentUser.Permissions[permissionKey].Any(permission => AllPermissions.Contains(permission));
            return false;
        }
        
        /// <summary>
        /// Checks only that warehouse's own entry, without the global fallback that
        /// HasWarehousePermission adds.
        /// </summary>
        public bool HasAtLeastOnePermissionForWarehouseId(int whId) => HasAtLeastOnePermissionForPermissionKey(whId);
    }
}
