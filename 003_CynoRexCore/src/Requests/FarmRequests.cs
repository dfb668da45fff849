using System.Collections.Generic;
using System.Threading.Tasks;
using CynoRex.Core.Forms.DataModels;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Net;
using Egg.Shared.Domain.Fulfillment;

namespace CynoRex.Core.Requests
{
    /// <summary>
    /// The warehouse-ops calls on the farm client, one method a call. Every call goes through
    /// ApiRequester's loading-and-retry dialog, so a null result means the call gave nothing.
    /// </summary>
    public class FarmRequests
    {
        private const string WarehouseOps = "api/WarehouseOps/";

        private readonly HttpClientWithState _farmClient;
        private readonly ApiRequester _apiRequester;

        public FarmRequests(HttpClientWithState farmClient, ApiRequester apiRequester)
        {
            _farmClient = farmClient;
            _apiRequester = apiRequester;
        }

        private Task<T> Get<T>(string loadingMessage, ApiPathBuilder path) =>
            _apiRequester.GetWithLoadingAndRetryDialog<T>(_farmClient, loadingMessage, path.ToString());

        private Task<T> Post<T>(string loadingMessage, ApiPathBuilder path) =>
            _apiRequester.PostWithLoadingAndRetryDialog<T>(_farmClient, loadingMessage, path.ToString());

        private Task<TResponse> Post<TMessage, TResponse>(string loadingMessage, ApiPathBuilder path, TMessage message) =>
            _apiRequester.PostWithLoadingAndRetryDialog<TMessage, TResponse>(_farmClient, loadingMessage, path.ToString(), message);

        private static ApiPathBuilder Path(string action) => new ApiPathBuilder(WarehouseOps + action);

        public Task<IList<MetropolitanAreaDtoForWhOps>> GetAllMetropolitanAreas() =>
            Get<IList<MetropolitanAreaDtoForWhOps>>("Loading...", Path(nameof(GetAllMetropolitanAreas)));

        public Task<WarehouseDtoForWhOps> GetWarehouseById(int warehouseId) =>
            Get<WarehouseDtoForWhOps>("Loading...", Path(nameof(GetWarehouseById)).WithQueryParameter("warehouseId", warehouseId));

        public Task<IList<WarehouseDtoForWhOps>> GetAllWarehousesInMetropolitanArea(int metropolitanAreaId) =>
            Get<IList<WarehouseDtoForWhOps>>("Loading...",
                Path(nameof(GetAllWarehousesInMetropolitanArea)).WithQueryParameter("metropolitanAreaId", metropolitanAreaId));

        public Task<IList<WarehouseDtoForWhOps>> GetImportWarehousesForExportWarehouse(int exportWarehouseId) =>
            Get<IList<WarehouseDtoForWhOps>>("Loading...",
                Path(nameof(GetImportWarehousesForExportWarehouse)).WithQueryParameter("exportWarehouseId", exportWarehouseId));

        public Task<IList<WarehouseDtoForWhOps>> GetRecipientWarehousesForNonPerishableSourcingWarehouse(int warehouseId) =>
            Get<IList<WarehouseDtoForWhOps>>("Loading...",
                Path(nameof(GetRecipientWarehousesForNonPerishableSourcingWarehouse)).WithQueryParameter("warehouseId", warehouseId));

        public Task<EmployeePerformanceTrackingDto> GetEmployeePerformanceTrackingData() =>
            Get<EmployeePerformanceTrackingDto>(null, Path(nameof(GetEmployeePerformanceTrackingData)));

        public Task<AppUpdateInfoDto> GetLatestAppUpdate() =>
            Get<AppUpdateInfoDto>(null, Path(nameof(GetLatestAppUpdate)));
    }
}
