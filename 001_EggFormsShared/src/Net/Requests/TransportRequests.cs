namespace Egg.Forms.Shared.Net.Requests
{
    using DataModels;
    using Extensions;
    using Egg.Shared.Domain.Fulfillment;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Wire.Domain.Transport;

    /// <summary>
    /// Wraps the task endpoints on the transport client. Every call goes through ApiRequester's
    /// loading-and-retry dialog, and hub objects are sent as GetHubName() values with the spaces
    /// removed.
    /// </summary>
    public class TransportRequests
    {
        private readonly ApiRequester _apiRequester;
        private readonly HttpClientWithState _transportClient;

        public TransportRequests(HttpClientWithState transportClient, ApiRequester apiRequester)
        {
            _transportClient = transportClient;
            _apiRequester = apiRequester;
        }

        public Task<IList<TransportTaskHistoryItemDto>> GetTaskHistory(string trackingReference)
        {
            // The server expects the query key "trackingRef", not the parameter's name; the same
            // key is used for every endpoint in this class.
            return _apiRequester.GetWithLoadingAndRetryDialog<IList<TransportTaskHistoryItemDto>>(_transportClient, null, new ApiPathBuilder("api/Task/GetTaskHistory").WithQueryParameter("trackingRef", trackingReference).ToString());
        }

        public Task<TransportTaskDto> GetTransportTask(string trackingReference)
        {
            return _apiRequester.GetWithLoadingAndRetryDialog<TransportTaskDto>(_transportClient, null, new ApiPathBuilder("api/Task/GetTask").WithQueryParameter("trackingRef", trackingReference).ToString());
        }

        /// <param name="trackingReference">aka trackingRef</param>
        /// <param name="requestingHub">Refers to the warehouse the user is requesting operations for, not the warehouse which is assigning the Transport Task</param>
        public Task<IEnumerable<string>> GetValidOpsActionsForTask(string trackingReference, WarehouseDtoForWhOps requestingHub)
        {
            // With a null requestingHub the null-conditional skips GetHubName, and null reaches
            // the path builder instead of throwing here.
            return _apiRequester.GetWithLoadingAndRetryDialog<IEnumerable<string>>(_transportClient, null, new ApiPathBuilder("api/Task/GetValidOpsActionsForTask")
                .WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("requestingHub", requestingHub?.GetHubName()).ToString());
        }

        /// <param name="trackingReference">aka trackingRef</param>
        /// <param name="requestingHub">Refers to the warehouse the user is requesting operations for, not the warehouse which is assigning the Transport Task</param>
        public Task<NoContent> DelegateToDelivery(string trackingReference, WarehouseDtoForWhOps requestingHub)
        {
            return _apiRequester.PostWithLoadingAndRetryDialog<NoContent>(_transportClient, null,
                new ApiPathBuilder("api/Task/DelegateToDelivery").WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("requestingHub", requestingHub?.GetHubName()).ToString());
        }

        /// <param name="trackingReference">aka trackingRef</param>
        /// <param name="requestingHub">Refers to the warehouse the user is requesting operations for, not the warehouse which is assigning the Transport Task</param>
        public Task<NoContent> DelegateToReturnDelivery(string trackingReference, WarehouseDtoForWhOps requestingHub)
        {
            return _apiRequester.PostWithLoadingAndRetryDialog<NoContent>(_transportClient, null,
                new ApiPathBuilder("api/Task/DelegateToReturnDelivery").WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("requestingHub", requestingHub?.GetHubName()).ToString());
        }

        /// <param name="trackingReference">aka trackingRef</param>
        /// <param name="requestingHub">Refers to the ship-from warehouse, not the warehouse which is assigning the Transport Task</param>
        /// <param name="destinationHub">Specific hub to ship to</param>
        public Task<NoContent> SortToHub(string trackingReference, WarehouseDtoForWhOps requestingHub, string
            destinationHub)
        {
            // destinationHub is sent exactly as given and is not passed through GetHubName, so the
            // caller must supply it already in the server's hub-name form.
            return _apiRequester.PostWithLoadingAndRetryDialog<NoContent>(_transportClient, null,
                new ApiPathBuilder("api/Task/SortToHub").WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("requestingHub", requestingHub?.GetHubName()).WithQueryParameter("destinationHub", destinationHub).ToString());
        }

        /// <param name="trackingReference">aka trackingRef</param>
        /// <param name="requestingHub">Refers to the return hub, or shipped-back warehouse, not the warehouse which is assigning the Transport Task</param>
        /// <param name="destinationHub">Specific hub to ship to</param>
        public Task<NoContent> SortToReturnHub(string trackingReference, WarehouseDtoForWhOps requestingHub, string destinationHub)
        {
            // The server path reads SortReturnToHub, which differs from this method's name; the
            // path must stay as the server defines it.
            return _apiRequester.PostWithLoadingAndRetryDialog<NoContent>(_transportClient, null,
                new ApiPathBuilder("api/Task/SortReturnToHub").WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("requestingHub", requestingHub?.GetHubName()).WithQueryParameter("destinationHub", destinationHub).ToString());
        }

        /// <param name="trackingReference">aka trackingRef</param>
        /// <param name="requestingHub">Refers to the warehouse the user is requesting operations for, not the warehouse which is assigning the Transport Task</param>
        public Task<NoContent> MarkRescheduledAsReady(string trackingReference, WarehouseDtoForWhOps requestingHub)
        {
            return _apiRequester.PostWithLoadingAndRetryDialog<NoContent>(_transportClient, null,
                new ApiPathBuilder("api/Task/MarkRescheduledAsReady").WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("requestingHub", requestingHub?.GetHubName()).ToString());
        }

        /// <param name="trackingReference">aka trackingRef</param>
        /// <param name="requestingHub">Refers to the warehouse the user is requesting operations for, not the warehouse which is assigning the Transport Task</param>
        public Task<NoContent> MarkMissing(string trackingReference, WarehouseDtoForWhOps requestingHub)
        {
            return _apiRequester.PostWithLoadingAndRetryDialog<NoContent>(_transportClient, null,
                new ApiPathBuilder("api/Task/MarkMissing").WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("requestingHub", requestingHub?.GetHubName()).ToString());
        }

        public Task<PackageInfoWithStaticActionDto> ScanPackage(string trackingReference, WarehouseDtoForWhOps hub)
        {
            // Unlike the other calls, hub is dereferenced without "?.", so a null hub throws
            // NullReferenceException before any request is made. This endpoint also names its hub
            // parameter "hubStr" rather than "requestingHub".
            return _apiRequester.PostWithLoadingAndRetryDialog<PackageInfoWithStaticActionDto>(
                _transportClient, "Loading...", new ApiPathBuilder("api/Task/ScanPackage")
                    .WithQueryParameter("trackingRef", trackingReference).WithQueryParameter("hubStr", hub.GetHubName())
                    .ToString());
        }

        /// <summary>
        /// Get tasks from SortingHub(first hub of the shipment) to the final hub of the transfer  
        /// </summary>
        public Task<IList<BoundForHubDto>> GetTasksBoundForSortingHub()
        {
            // The fixed value is what GetHubName produces for a warehouse named "Sorting Hub":
            // "Sorting Hub" becomes "SortingHub".
            return _apiRequester.GetWithLoadingAndRetryDialog<IList<BoundForHubDto>>(_transportClient, null, 
                new ApiPathBuilder("api/Task/GetTasksBoundForHub").WithQueryParameter("requestingHub", "SortingHub").ToString());
        }
    }
}
