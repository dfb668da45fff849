/*
 * Wraps each WarehouseOps endpoint of the farm server in one typed method. Path builds the URL
 * from the endpoint name, query parameters are chained onto it, and Get or Post send it through
 * the ApiRequester with an optional loading message. The lock methods return the data together
 * with the product id and ThingState now locked. The unlock methods return the pair still held,
 * which is the shape the lock and unlock parameters take back. One method turns a null reply into
 * an empty dictionary, the lock and unlock methods fold it into their pair, and the rest return
 * the requester's result as it is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Net;
using Egg.Grocery.Shared.Inventory;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Complaint;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.Domain.Inventory;

namespace CynoRex.Core.Requests
{
    /// <summary>
    /// The warehouse-ops calls on the farm client, one method a call. Every call goes through
    /// ApiRequester's loading-and-retry dialog, so a null result means the call gave nothing.
    /// </summary>
    public class FarmRequests
    {
        /// <summary>
        /// Prefix of every endpoint path; e.g. Path(nameof(SearchStock)) gives
        /// "api/WarehouseOps/SearchStock".
        /// </summary>
        private const string WarehouseOps = "api/WarehouseOps/";

        /// <summary>
        /// The farm server's client is handed to ApiRequester on each call and is not used
        /// directly.
        /// </summary>
        private readonly HttpClientWithState _farmClient;
        private readonly ApiRequester _apiRequester;

        /// <summary>
        /// The client and requester are stored as given and used by every call; neither is checked
        /// for null here.
        /// </summary>
        public FarmRequests(HttpClientWithState farmClient, ApiRequester apiRequester)
        {
            _farmClient = farmClient;
            _apiRequester = apiRequester;
        }

        /// <summary>
        /// GET whose query string is carried by the path builder; T is the reply type asked of the
        /// requester.
        /// </summary>
        private Task<T> Get<T>(string loadingMessage, ApiPathBuilder path) =>
            _apiRequester.GetWithLoadingAndRetryDialog<T>(_farmClient, loadingMessage, path.ToString());

        /// <summary>
        /// POST with no body, so every input travels as a query parameter.
        /// </summary>
        private Task<T> Post<T>(string loadingMessage, ApiPathBuilder path) =>
            _apiRequester.PostWithLoadingAndRetryDialog<T>(_farmClient, loadingMessage, path.ToString());

        /// <summary>
        /// POST that sends message as the request body and reads TResponse back; the Perform action
        /// methods that take a DTO use it.
        /// </summary>
        private Task<TResponse> Post<TMessage, TResponse>(string loadingMessage, ApiPathBuilder path, TMessage message) =>
            _apiRequester.PostWithLoadingAndRetryDialog<TMessage, TResponse>(_farmClient, loadingMessage, path.ToString(), message);

        /// <summary>
        /// Callers pass nameof(method), so each endpoint name equals the C# method name, and
        /// renaming a method changes the URL it calls.
        /// </summary>
        private static ApiPathBuilder Path(string action) => new ApiPathBuilder(WarehouseOps + action);

        public Task<IList<MetropolitanAreaDtoForWhOps>> GetAllMetropolitanAreas() =>
            Get<IList<MetropolitanAreaDtoForWhOps>>("Loading...", Path(nameof(GetAllMetropolitanAreas)));

        /// <summary>
        /// The id goes in the query under the key warehouseId; only these key strings tie each
        /// parameter to the server's names.
        /// </summary>
        public Task<WarehouseDtoForWhOps> GetWarehouseById(int warehouseId) =>
            Get<WarehouseDtoForWhOps>("Loading...", Path(nameof(GetWarehouseById)).WithQueryParameter("warehouseId", warehouseId));

        /// <summary>
        /// The key is metropolitanAreaId; the reply lists the warehouses in that area.
        /// </summary>
        public Task<IList<WarehouseDtoForWhOps>> GetAllWarehousesInMetropolitanArea(int metropolitanAreaId) =>
            Get<IList<WarehouseDtoForWhOps>>("Loading...",
                Path(nameof(GetAllWarehousesInMetropolitanArea)).WithQueryParameter("metropolitanAreaId", metropolitanAreaId));

        /// <summary>
        /// Starts from an export warehouse, whose id is sent as exportWarehouseId, and lists its
        /// import warehouses.
        /// </summary>
        public Task<IList<WarehouseDtoForWhOps>> GetImportWarehousesForExportWarehouse(int exportWarehouseId) =>
            Get<IList<WarehouseDtoForWhOps>>("Loading...",
                Path(nameof(GetImportWarehousesForExportWarehouse)).WithQueryParameter("exportWarehouseId", exportWarehouseId));

        public Task<IList<WarehouseDtoForWhOps>> GetRecipientWarehousesForNonPerishableSourcingWarehouse(int warehouseId) =>
            Get<IList<WarehouseDtoForWhOps>>("Loading...",
                Path(nameof(GetRecipientWarehousesForNonPerishableSourcingWarehouse)).WithQueryParameter("warehouseId", warehouseId));

        /// <summary>
        /// Passes no loading message, like the two calls after it.
        /// </summary>
        public Task<EmployeePerformanceTrackingDto> GetEmployeePerformanceTrackingData() =>
            Get<EmployeePerformanceTrackingDto>(null, Path(nameof(GetEmployeePerformanceTrackingData)));

        public Task<AppUpdateInfoDto> GetLatestAppUpdate() =>
            Get<AppUpdateInfoDto>(null, Path(nameof(GetLatestAppUpdate)));

        public Task<IList<WarehouseDtoForWhOps>> GetAllActiveNonPerishableSourcingWarehouses() =>
            Get<IList<WarehouseDtoForWhOps>>(null, Path(nameof(GetAllActiveNonPerishableSourcingWarehouses)));

        // Locks. Each lock a user holds is released before the next is taken; an unlock that
        // gives nothing keeps the lock remembered, so it is released the next time.

        public async Task<(int?, ThingState?)> UnlockSelectedShipment(int? shipmentId, ThingState? state, WarehouseDtoForWhOps warehouse)
        {
            // With no shipment lock held there is nothing to release: no request is made and the
            // returned pair is empty.
            if (shipmentId == null)
                return (null, null);
            // The lock is named by shipment, state (under the key stateStr) and warehouse id.
            var unlocked = await Post<NoContent>(null, Path(nameof(UnlockSelectedShipment)).WithQueryParameter("shipmentId", shipmentId)
                .WithQueryParameter("stateStr", state).WithQueryParameter("warehouseId", warehouse.Id));
            // For example, (12, s) passed in comes back as (12, s) when the request gives nothing
            // and as (null, null) when it gives a NoContent.
            return unlocked == null ? (shipmentId, state) : (null, null);
        }

        public async Task<(int?, ThingState?)> UnlockSelectedProduct(int? productVariantId, ThingState? state, WarehouseDtoForWhOps warehouse)
        {
            // As with shipments, a null product id makes no request.
            if (productVariantId == null)
                return (null, null);
            var unlocked = await Post<NoContent>(null, Path(nameof(UnlockSelectedProduct)).WithQueryParameter("productVariantId", productVariantId)
                .WithQueryParameter("stateStr", state).WithQueryParameter("warehouseId", warehouse.Id));
            // The product id and state come back unchanged when the request gives nothing, so the
            // lock stays remembered.
            return unlocked == null ? (productVariantId, state) : (null, null);
        }

        /// <summary>
        /// Unlike the product lock, this returns only the things, with no lock pair.
        /// </summary>
        public Task<IList<HomogeneousThingsDto>> LockAndGetThingsInStateForShipmentAtWarehouse(int shipmentId, ThingState state,
            int warehouseId, bool overrideAssignment) =>
            Post<IList<HomogeneousThingsDto>>("Fetching Items...", Path(nameof(LockAndGetThingsInStateForShipmentAtWarehouse))
                .WithQueryParameter("shipmentId", shipmentId).WithQueryParameter("stateStr", state)
                .WithQueryParameter("warehouseId", warehouseId).WithQueryParameter("overrideAssignment", overrideAssignment));

        /// <summary>
        /// Locks a product's things in a state (at one location, if given) for this user. The
        /// lock held before (lockedProductVariantId, lockedState) is released by the same call.
        /// </summary>
        public async Task<(HomogeneousThingsDto, int?, ThingState?)> LockAndGetThingsInStateForProductAtWarehouse(ThingState state,
            int warehouseId, int productVariantId, bool overrideAssignment, bool withThingIds, string contextualLocation,
            int? lockedProductVariantId, ThingState? lockedState)
        {
            // The lock held before goes along as lockedProductVariantId and lockedStateStr, next
            // to the new product, state and location.
            var things = await Post<HomogeneousThingsDto>("Fetching Items...", Path(nameof(LockAndGetThingsInStateForProductAtWarehouse))
                .WithQueryParameter("stateStr", state).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("productVariantId", productVariantId).WithQueryParameter("overrideAssignment", overrideAssignment)
                .WithQueryParameter("withThingIds", withThingIds).WithQueryParameter("contextualLocation", contextualLocation)
                .WithQueryParameter("lockedProductVariantId", lockedProductVariantId).WithQueryParameter("lockedStateStr", lockedState));
            // A null reply returns the old lock, e.g. (null, 7, s1) when product 7 in s1 was held;
            // success returns the new one, e.g. (things, 9, s2).
            return things == null ? (null, lockedProductVariantId, lockedState) : (things, productVariantId, state);
        }

        public async Task<(IList<HomogeneousThingsDto>, int?, ThingState?)> LockAndGetThingsInImportShelvingForProductAtWarehouse(
            int warehouseId, int productVariantId, bool overrideAssignment, int minimumQuantity, string contextualLocation)
        {
            // Sends minimumQuantity with the product, but no state and no earlier lock.
            var things = await Post<IList<HomogeneousThingsDto>>("Fetching Items...", Path(nameof(LockAndGetThingsInImportShelvingForProductAtWarehouse))
                .WithQueryParameter("warehouseId", warehouseId).WithQueryParameter("productVariantId", productVariantId)
                .WithQueryParameter("overrideAssignment", overrideAssignment).WithQueryParameter("minimumQuantity", minimumQuantity)
                .WithQueryParameter("contextualLocation", contextualLocation));
            // A success records the lock in ThingState.InImportBasket, since no state was sent; a
            // null reply gives three nulls rather than an earlier lock.
            return things == null ? (null, null, null) : (things, productVariantId, ThingState.InImportBasket);
        }

        /// <summary>
        /// A product's things in the incoming zone, by the warehouse each is bound for.
        /// </summary>
        public async Task<Dictionary<int, HomogeneousThingsDto>> LockAndGetThingsAndDistributionInIncomingZoneStateForProductAtWarehouse(
            int warehouseId, int productVariantId, bool overrideAssignment) =>
            await Post<Dictionary<int, HomogeneousThingsDto>>("Fetching Items...",
                Path(nameof(LockAndGetThingsAndDistributionInIncomingZoneStateForProductAtWarehouse)).WithQueryParameter("warehouseId", warehouseId)
                    .WithQueryParameter("productVariantId", productVariantId).WithQueryParameter("overrideAssignment", overrideAssignment))
            ?? new Dictionary<int, HomogeneousThingsDto>();

        /// <summary>
        /// An export product's things in a state, by the import warehouse each is bound for.
        /// </summary>
        public async Task<(IDictionary<int, HomogeneousThingsDto> thingsToBeExportedToDistributedWarehouse, int lockedProductVariantId)>
            LockAndGetThingsAndDistributionInStateForExportProductAtWarehouse(ThingState state, int warehouseId, int productVariantId,
                bool overrideAssignment, int minimumQuantity) =>
            (await Post<Dictionary<int, HomogeneousThingsDto>>("Fetching Items...",
                Path(nameof(LockAndGetThingsAndDistributionInStateForExportProductAtWarehouse)).WithQueryParameter("stateStr", state)
                    .WithQueryParameter("warehouseId", warehouseId).WithQueryParameter("productVariantId", productVariantId)
                    .WithQueryParameter("overrideAssignment", overrideAssignment).WithQueryParameter("minimumQuantity", minimumQuantity)),
                productVariantId);

        /// <summary>
        /// Locks an export product's things in a state for the route from exportWarehouseId to
        /// importWarehouseId; it takes neither overrideAssignment nor an earlier lock.
        /// </summary>
        public async Task<(HomogeneousThingsDto, int?, ThingState?)> LockAndGetThingsInStateForExportProductAtWarehouse(ThingState state,
            int exportWarehouseId, int importWarehouseId, int productVariantId, string contextualLocation)
        {
            var things = await Post<HomogeneousThingsDto>("Fetching Items...", Path(nameof(LockAndGetThingsInStateForExportProductAtWarehouse))
                .WithQueryParameter("stateStr", state).WithQueryParameter("exportWarehouseId", exportWarehouseId)
                .WithQueryParameter("importWarehouseId", importWarehouseId).WithQueryParameter("productVariantId", productVariantId)
                .WithQueryParameter("contextualLocation", contextualLocation));
            // Success records (productVariantId, state) as the lock; a null reply gives three
            // nulls.
            return things == null ? (null, null, null) : (things, productVariantId, state);
        }

        /// <summary>
        /// Cartons are locked by WarehouseOpsType rather than by ThingState, and no lock pair comes
        /// back.
        /// </summary>
        public Task<HomogeneousCartonsDto> LockAndGetCartonsForProductAtWarehouse(WarehouseOpsType opsType, int warehouseId,
            int productVariantId, string contextualLocation) =>
            Post<HomogeneousCartonsDto>("Fetching Cartons...", Path(nameof(LockAndGetCartonsForProductAtWarehouse))
                .WithQueryParameter("opsType", opsType).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("productVariantId", productVariantId).WithQueryParameter("contextualLocation", contextualLocation));

        // Lists.

        public Task<IList<ShipmentTaskDto>> GetShipmentTasks(WarehouseDtoForWhOps warehouse, WarehouseOpsType opsType,
            bool fifteenMinuteShipmentsOnly = false, ThingState? thingState = null) =>
            Get<IList<ShipmentTaskDto>>("Fetching Shipments...", Path(nameof(GetShipmentTasks)).WithQueryParameter("warehouseId", warehouse.Id)
                .WithQueryParameter("opsType", opsType).WithQueryParameter("fifteenMinuteShipmentsOnly", fifteenMinuteShipmentsOnly)
                .WithQueryParameter("stateStr", thingState));

        /// <summary>
        /// The products with things in a state at a warehouse. whOpsTypeDisplayName is the loading
        /// text, shown with showLoading.
        /// </summary>
        public Task<IList<ProductTaskDto>> GetProductTasks(WarehouseDtoForWhOps warehouse, ThingState state, bool showLoading,
            string whOpsTypeDisplayName) =>
            Get<IList<ProductTaskDto>>(showLoading ? whOpsTypeDisplayName : null, Path("GetProductsWithThingsInState")
                .WithQueryParameter("stateStr", state).WithQueryParameter("warehouseId", warehouse.Id));

        /// <summary>
        /// Market purchase tasks are filtered by MarketPurchaseOpsType instead of by a ThingState.
        /// </summary>
        public Task<IList<ProductTaskDto>> GetMarketPurchaseProductTasks(WarehouseDtoForWhOps warehouse, MarketPurchaseOpsType marketPurchaseOpsType) =>
            Get<IList<ProductTaskDto>>("Fetching Market Purchase...", Path(nameof(GetMarketPurchaseProductTasks))
                .WithQueryParameter("warehouseId", warehouse.Id).WithQueryParameter("marketPurchaseOpsType", marketPurchaseOpsType));

        public Task<IList<MarketPurchaseCategoryDto>> GetMarketPurchaseSummary(WarehouseDtoForWhOps warehouse) =>
            Get<IList<MarketPurchaseCategoryDto>>("Loading...", Path(nameof(GetMarketPurchaseSummary)).WithQueryParameter("warehouseId", warehouse.Id));

        /// <summary>
        /// Passes no loading message.
        /// </summary>
        public Task<IList<MarketPurchaseShelfDto>> GetAllActiveMarketPurchaseShelves(int warehouseId) =>
            Get<IList<MarketPurchaseShelfDto>>(null, Path(nameof(GetAllActiveMarketPurchaseShelves)).WithQueryParameter("warehouseId", warehouseId));

        /// <summary>
        /// Only shelves of the given StoreLocationType in the warehouse are asked for.
        /// </summary>
        public Task<IList<ShelfDto>> GetShelvesInWarehouse(int warehouseId, StoreLocationType storeLocationType) =>
            Get<IList<ShelfDto>>("Fetching Shelves...", Path(nameof(GetShelvesInWarehouse)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("storeLocationType", storeLocationType));

        /// <summary>
        /// Carton tasks come back as ProductTaskDto, the same type as product tasks, filtered by
        /// WarehouseOpsType.
        /// </summary>
        public Task<IList<ProductTaskDto>> GetCartonTasks(WarehouseDtoForWhOps warehouse, WarehouseOpsType opsType) =>
            Get<IList<ProductTaskDto>>("Fetching Cartons...", Path(nameof(GetCartonTasks)).WithQueryParameter("warehouseId", warehouse.Id)
                .WithQueryParameter("opsType", opsType));

        /// <summary>
        /// Products moving from one export warehouse to one import warehouse in the given state,
        /// with the state sent as stateStr.
        /// </summary>
        public Task<IList<ProductTaskDto>> GetExportProductTasks(int exportWarehouseId, int importWarehouseId, ThingState state) =>
            Get<IList<ProductTaskDto>>("Fetching Export Products...", Path(nameof(GetExportProductTasks))
                .WithQueryParameter("exportWarehouseId", exportWarehouseId).WithQueryParameter("importWarehouseId", importWarehouseId)
                .WithQueryParameter("stateStr", state));

        /// <summary>
        /// Declared as IEnumerable of StoreLocationAndTasksCount rather than IList;
        /// GetRebalancingTasks below then lists tasks for a single StoreLocationType.
        /// </summary>
        public Task<IEnumerable<StoreLocationAndTasksCount>> GetRebalancingTasksStoreLocationAndItemCount(WarehouseDtoForWhOps warehouse) =>
            Get<IEnumerable<StoreLocationAndTasksCount>>("Loading...", Path(nameof(GetRebalancingTasksStoreLocationAndItemCount))
                .WithQueryParameter("warehouseId", warehouse.Id));

        public Task<IList<ProductTaskDto>> GetRebalancingTasks(WarehouseDtoForWhOps warehouse, StoreLocationType storeLocationType) =>
            Get<IList<ProductTaskDto>>("Fetching Rebalancing Tasks...", Path(nameof(GetRebalancingTasks))
                .WithQueryParameter("warehouseId", warehouse.Id).WithQueryParameter("storeLocationType", storeLocationType));

        public Task<IList<ReturnCategoryDto>> GetReturnsSummary(WarehouseDtoForWhOps warehouse) =>
            Get<IList<ReturnCategoryDto>>("Loading...", Path(nameof(GetReturnsSummary)).WithQueryParameter("warehouseId", warehouse.Id));

        // Actions.

        /// <summary>
        /// Reports an action on things; gives the user's picked count after it.
        /// </summary>
        public Task<int> PerformActionOnThings(WarehouseOpsActionDto action) =>
            Post<WarehouseOpsActionDto, int>(null, Path(nameof(PerformActionOnThings)), action);

        /// <summary>
        /// Cross-dock actions post their own DTO to their own endpoint and get NoContent back
        /// rather than a count.
        /// </summary>
        public Task<NoContent> PerformCrossDockActionOnThings(CrossDockedThingsDto crossDockedThings) =>
            Post<CrossDockedThingsDto, NoContent>(null, Path(nameof(PerformCrossDockActionOnThings)), crossDockedThings);

        /// <summary>
        /// Reports an action on cartons; gives the user's picked count after it.
        /// </summary>
        public Task<int> PerformCartonAction(CartonActionDto cartonAction) =>
            Post<CartonActionDto, int>(null, Path(nameof(PerformCartonAction)), cartonAction);

        /// <summary>
        /// Sorts things to their warehouses: "completed", or the id of the background job doing it.
        /// </summary>
        public Task<string> PerformSortingActionOnThingsForWarehouses(SortingOpsActionDto sortingAction) =>
            Post<SortingOpsActionDto, string>(null, Path(nameof(PerformSortingActionOnThingsForWarehouses)), sortingAction);

        /// <summary>
        /// Takes the same SortingOpsActionDto body as the warehouse sort above but posts it to the
        /// export endpoint; its string reply is returned as it is.
        /// </summary>
        public Task<string> PerformSortingActionOnExportItems(SortingOpsActionDto sortingAction) =>
            Post<SortingOpsActionDto, string>(null, Path(nameof(PerformSortingActionOnExportItems)), sortingAction);

        /// <summary>
        /// The state of a background job: "succeeded", "processing", "failed" and so on.
        /// </summary>
        public Task<string> GetHangfireBatchStatus(string jobId) =>
            Get<string>(null, Path(nameof(GetHangfireBatchStatus)).WithQueryParameter("jobId", jobId));

        /// <summary>
        /// The shipment is named by id alone; no warehouse is sent.
        /// </summary>
        public Task<NoContent> MarkReadyFifteenMinuteShipment(int shipmentId) =>
            Post<NoContent>(null, Path(nameof(MarkReadyFifteenMinuteShipment)).WithQueryParameter("shipmentId", shipmentId));

        /// <summary>
        /// The warehouse id, product variant id and count of newly found things all travel in the
        /// query.
        /// </summary>
        public Task<NoContent> ReportNewThingsFoundInACorner(WarehouseDtoForWhOps warehouse, int productVariantId, int count) =>
            Post<NoContent>(null, Path(nameof(ReportNewThingsFoundInACorner)).WithQueryParameter("warehouseId", warehouse.Id)
                .WithQueryParameter("productVariantId", productVariantId).WithQueryParameter("count", count));

        // Intra dispatch.

        public Task<NoContent> PerformIntraReceive(string shipmentTag, WarehouseDtoForWhOps warehouse) =>
            Post<NoContent>("Receiving...", Path(nameof(PerformIntraReceive)).WithQueryParameter("shipmentTag", shipmentTag)
                .WithQueryParameter("warehouseId", warehouse.Id));

        /// <summary>
        /// Intra calls name a shipment by its tag rather than an id. This one is posted, not
        /// fetched, and returns what the return would cover.
        /// </summary>
        public Task<IntraReturnDto> PrepareIntraReturn(string shipmentTag, WarehouseDtoForWhOps warehouse) =>
            Post<IntraReturnDto>("Fetching Return Items...", Path(nameof(PrepareIntraReturn)).WithQueryParameter("shipmentTag", shipmentTag)
                .WithQueryParameter("warehouseId", warehouse.Id));

        /// <summary>
        /// The return is performed from the tag and warehouse alone; nothing from
        /// PrepareIntraReturn's reply is sent back.
        /// </summary>
        public Task<NoContent> PerformIntraReturn(string shipmentTag, WarehouseDtoForWhOps warehouse) =>
            Post<NoContent>("Returning...", Path(nameof(PerformIntraReturn)).WithQueryParameter("shipmentTag", shipmentTag)
                .WithQueryParameter("warehouseId", warehouse.Id));

        /// <summary>
        /// Things of one product in a tagged shipment, fetched with GET.
        /// </summary>
        public Task<HomogeneousThingsDto> GetThingsForIntraReturn(string shipmentTag, int warehouseId, int productVariantId) =>
            Get<HomogeneousThingsDto>("Fetching Items...", Path(nameof(GetThingsForIntraReturn)).WithQueryParameter("shipmentTag", shipmentTag)
                .WithQueryParameter("warehouseId", warehouseId).WithQueryParameter("productVariantId", productVariantId));

        // Audits.

        public Task<IList<StockDto>> SearchStock(int warehouseId, string query) =>
            Get<IList<StockDto>>("Searching...", Path(nameof(SearchStock)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("query", query));

        /// <summary>
        /// A stock row is named by its product variant id and shelf name, as in ReportStockAction,
        /// so stock and its ProductVariant must not be null.
        /// </summary>
        public Task<NoContent> VerifyAudit(StockDto stock, WarehouseDtoForWhOps warehouse) =>
            Post<NoContent>("Verifying...", Path(nameof(VerifyAudit)).WithQueryParameter("warehouseId", warehouse.Id)
                .WithQueryParameter("productVariantId", stock.ProductVariant.ProductVariantId).WithQueryParameter("shelfName", stock.ShelfName));

        /// <summary>
        /// Reports an audit action on a number of a stock row's things (or cartons); gives the row
        /// after it.
        /// </summary>
        public Task<StockDto> ReportStockAction(int warehouseId, StockDto stock, ThingAction action, int count, bool inCartons) =>
            Post<StockDto>("Reporting...", Path(nameof(ReportStockAction)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("productVariantId", stock.ProductVariant.ProductVariantId).WithQueryParameter("shelfName", stock.ShelfName)
                .WithQueryParameter("action", action).WithQueryParameter("count", count).WithQueryParameter("inCartons", inCartons));

        /// <summary>
        /// Shelf audit tasks are filtered by ShelfAuditTaskFilterType.
        /// </summary>
        public Task<IList<ShelfAuditTaskDto>> GetShelfAuditTasks(int warehouseId, ShelfAuditTaskFilterType filter) =>
            Get<IList<ShelfAuditTaskDto>>("Fetching Audit Tasks...", Path(nameof(GetShelfAuditTasks)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("filter", filter));

        /// <summary>
        /// The products to count for one shelf audit task, looked up by the task's id.
        /// </summary>
        public Task<IList<ProductVariantDto>> GetShelfAuditTaskProducts(int shelfAuditTaskId) =>
            Get<IList<ProductVariantDto>>("Fetching Products...", Path(nameof(GetShelfAuditTaskProducts))
                .WithQueryParameter("shelfAuditTaskId", shelfAuditTaskId));

        public Task<NoContent> CompleteShelfAuditTask(int shelfAuditTaskId) =>
            Post<NoContent>("Completing...", Path(nameof(CompleteShelfAuditTask)).WithQueryParameter("shelfAuditTaskId", shelfAuditTaskId));

        /// <summary>
        /// The system's quantity for a product in a task, fetched with no loading message;
        /// ReportShelfAuditQuantity reports the observed count.
        /// </summary>
        public Task<int> GetSystemShelfQuantityForAuditTask(int shelfAuditTaskId, int productVariantId) =>
            Get<int>(null, Path(nameof(GetSystemShelfQuantityForAuditTask)).WithQueryParameter("shelfAuditTaskId", shelfAuditTaskId)
                .WithQueryParameter("productVariantId", productVariantId));

        /// <summary>
        /// The quantity counted on the shelf, with the reason when it differs from the system's.
        /// </summary>
        public Task<NoContent> ReportShelfAuditQuantity(int shelfAuditTaskId, int productVariantId, int observedQuantity, FlaggingType? discrepancy) =>
            Post<NoContent>("Reporting...", Path(nameof(ReportShelfAuditQuantity)).WithQueryParameter("shelfAuditTaskId", shelfAuditTaskId)
                .WithQueryParameter("productVariantId", productVariantId).WithQueryParameter("observedQuantity", observedQuantity)
                .WithQueryParameter("discrepancy", discrepancy));

        public Task<IList<ComplaintAuditProductDto>> GetComplaintAuditProducts(int warehouseId) =>
            Get<IList<ComplaintAuditProductDto>>("Fetching Complaints...", Path(nameof(GetComplaintAuditProducts))
                .WithQueryParameter("warehouseId", warehouseId));

        /// <summary>
        /// Shelves for a complaint come back as StockDto, the same type the stock search returns.
        /// </summary>
        public Task<IList<StockDto>> GetComplaintAuditShelves(int warehouseId, int complaintId) =>
            Get<IList<StockDto>>("Fetching Shelves...", Path(nameof(GetComplaintAuditShelves)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("complaintId", complaintId));

        public Task<NoContent> CompleteComplaintAudit(int warehouseId, int complaintId) =>
            Post<NoContent>("Completing...", Path(nameof(CompleteComplaintAudit)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("complaintId", complaintId));

        /// <summary>
        /// Logs the counted quantity for one shelf of a complaint audit, naming the shelf by its
        /// name.
        /// </summary>
        public Task<NoContent> LogComplaintAuditQuantity(int warehouseId, int complaintId, string shelfName, int quantity) =>
            Post<NoContent>("Logging...", Path(nameof(LogComplaintAuditQuantity)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("complaintId", complaintId).WithQueryParameter("shelfName", shelfName).WithQueryParameter("quantity", quantity));

        // Cross dock.

        public Task<IList<VendorDto>> GetCrossDockVendors(int warehouseId, CrossDockAction crossDockAction) =>
            Get<IList<VendorDto>>("Fetching Vendors...", Path(nameof(GetCrossDockVendors)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("crossDockAction", crossDockAction));

        /// <summary>
        /// Warehouses for a cross-dock action, narrowed by CrossDockEntityType.
        /// </summary>
        public Task<IList<CrossDockWarehouseDto>> GetCrossDockWarehouses(int warehouseId, CrossDockAction crossDockAction, CrossDockEntityType entityType) =>
            Get<IList<CrossDockWarehouseDto>>("Fetching Warehouses...", Path(nameof(GetCrossDockWarehouses)).WithQueryParameter("warehouseId", warehouseId)
                .WithQueryParameter("crossDockAction", crossDockAction).WithQueryParameter("entityType", entityType));

        /// <summary>
        /// Cross-docked items at crossDockedAtWarehouseId that come from one sourcing warehouse and
        /// one vendor, for the given action.
        /// </summary>
        public Task<IList<CrossDockedItemDto>> GetCrossDockedEntities(int crossDockedAtWarehouseId, int sourcingWarehouseId, int vendorId,
            CrossDockAction crossDockAction) =>
            Get<IList<CrossDockedItemDto>>("Fetching Orders...", Path(nameof(GetCrossDockedEntities))
                .WithQueryParameter("crossDockedAtWarehouseId", crossDockedAtWarehouseId).WithQueryParameter("sourcingWarehouseId", sourcingWarehouseId)
                .WithQueryParameter("vendorId", vendorId).WithQueryParameter("crossDockAction", crossDockAction));

        /// <summary>
        /// The products cross-docked at a warehouse for one entity, or between it and another
        /// warehouse.
        /// </summary>
        public Task<IList<CrossDockedProductDto>> GetCrossDockedProducts(int warehouseId, CrossDockEntityType entityType,
            CrossDockAction crossDockAction, int? entityId, int? otherWarehouseId) =>
            Get<IList<CrossDockedProductDto>>("Fetching Products...", CrossDockPath(nameof(GetCrossDockedProducts), warehouseId, entityType,
                crossDockAction, entityId, otherWarehouseId));

        /// <summary>
        /// Same query as GetCrossDockedProducts plus the product variant, giving that product's
        /// things.
        /// </summary>
        public Task<HomogeneousThingsDto> GetCrossDockedThings(int warehouseId, CrossDockEntityType entityType, CrossDockAction crossDockAction,
            int? entityId, int? otherWarehouseId, int productVariantId) =>
            Get<HomogeneousThingsDto>("Fetching Items...", CrossDockPath(nameof(GetCrossDockedThings), warehouseId, entityType,
                crossDockAction, entityId, otherWarehouseId).WithQueryParameter("productVariantId", productVariantId));

        /// <summary>
        /// The query shared by the cross-dock product and thing calls; entityId and
        /// otherWarehouseId are nullable and added as given.
        /// </summary>
        private static ApiPathBuilder CrossDockPath(string action, int warehouseId, CrossDockEntityType entityType, CrossDockAction crossDockAction,
            int? entityId, int? otherWarehouseId) =>
            Path(action).WithQueryParameter("warehouseId", warehouseId).WithQueryParameter("entityType", entityType)
                .WithQueryParameter("crossDockAction", crossDockAction).WithQueryParameter("entityId", entityId)
                .WithQueryParameter("otherWarehouseId", otherWarehouseId);
    }
}
