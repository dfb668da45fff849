/*
 * Checks HttpClientWithState and ApiRequester against scripted LoopbackServer answers. It covers
 * success bodies, typed error bodies and other failures, which verbs are retried, and how the
 * requester turns 401 and refused answers into callbacks, nulls and toasts. It also checks that a
 * saved cookie carries across clients of one DeviceState, and how ApiPathBuilder encodes a query.
 * The assembly attribute turns off parallel tests. The cookie test and BackendHost.Start both
 * reassign the static EggApiClients addresses, so tests running side by side would see each
 * other's servers.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CynoRex.Core.State;
using Egg.Forms.Shared.Net;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.ErrorCode;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CynoRex.Tests
{
    /// <summary>
    /// The rules of 001's HTTP layer that every job's request goes through.
    /// </summary>
    public class NetTests
    {
        /// <summary>
        /// A body of this form comes back from the client as an ErrorCodeException carrying
        /// WarehouseOpsErrorCode.OperationNotAllowed, as the first test asserts.
        /// </summary>
        private const string NotAllowedBody = "{\"Error\":\"WarehouseOpsErrorCode:OperationNotAllowed\",\"IsErrorCode\":true}";
        private const string CurrentQtyBody = "{\"Error\":\"WarehouseOpsErrorCode:CantPerformActionDueToCurrentQty\",\"IsErrorCode\":true}";

        /// <summary>
        /// Each call builds a client over a new HttpClientHandler. The cookie test's two clients
        /// therefore have separate handlers and are joined only by the DeviceState they both get.
        /// </summary>
        private static HttpClientWithState Client(LoopbackServer server, DeviceState state = null) =>
            new(state, new HttpClientHandler(), server.BaseAddress);

        [Fact]
        public async Task HttpClientWithState_ReadsSuccessAndTypedAndUntypedErrors()
        {
            using var server = new LoopbackServer(request => request.Url!.AbsolutePath switch
            {
                "/area" => new(200, "{\"Id\":3,\"Name\":\"Dhaka\"}"),
                "/refused" => new(400, NotAllowedBody),
                _ => new(500, "{\"Message\":\"boom\"}")
            });
            var client = Client(server);

            var area = await client.Api<MetropolitanAreaDtoForWhOps>("area");
            Assert.Equal((3, "Dhaka"), (area.Id, area.Name));

            var refused = await Assert.ThrowsAsync<ErrorCodeException>(() => client.ApiPost<object>("refused"));
            Assert.Equal(WarehouseOpsErrorCode.OperationNotAllowed, refused.ErrorCode);
            // Both typed and untyped failures carry the HTTP status in the exception's Data under
            // "statusCode".
            Assert.Equal(HttpStatusCode.BadRequest, refused.Data["statusCode"]);

            // A 500 whose body has no IsErrorCode surfaces as WebException, not
            // ErrorCodeException.
            var failed = await Assert.ThrowsAsync<WebException>(() => client.ApiPost<object>("broken"));
            Assert.Equal(HttpStatusCode.InternalServerError, failed.Data["statusCode"]);
        }

        [Fact]
        public async Task HttpClientWithState_RetriesGetsButNotPosts()
        {
            using var server = new LoopbackServer(_ => new(503, "{}"));
            var client = Client(server);

            await Assert.ThrowsAsync<WebException>(() => client.Api<object>("get"));
            await Assert.ThrowsAsync<WebException>(() => client.ApiPost<object>("post"));

            // Every answer is 503. The GET was sent 3 times in all, while the POST was sent once.
            Assert.Equal(3, server.Requests.Count(r => r.StartsWith("GET /get")));
            Assert.Single(server.Requests, r => r.StartsWith("POST /post"));
        }

        [Fact]
        public async Task ApiRequester_UnauthorizedRunsCallback_NotAllowedIsAbsorbed_OtherCodesRethrown()
        {
            using var server = new LoopbackServer(request => request.Url!.AbsolutePath switch
            {
                "/unauthorized" => new(401, "{}"),
                "/refused" => new(400, NotAllowedBody),
                _ => new(400, CurrentQtyBody)
            });
            var client = Client(server);
            var unauthorizedCalls = 0;
            var requester = new ApiRequester(() => unauthorizedCalls++);
            string toast = null;
            void OnToast(ToastConfig config) => toast = config.Message;
            UserDialogs.ToastShown += OnToast;
            try
            {
                // A 401 yields null instead of an exception, runs the callback once, and leaves no
                // loading text behind.
                Assert.Null(await requester.GetWithLoadingAndRetryDialog<MetropolitanAreaDtoForWhOps>(client, "Loading...", "unauthorized"));
                Assert.Equal(1, unauthorizedCalls);
                Assert.Null(UserDialogs.LoadingText);

                // OperationNotAllowed is absorbed as a null with a fixed toast. The toast is
                // caught through UserDialogs.ToastShown, and the handler is removed in finally so
                // later tests do not see it.
                Assert.Null(await requester.PostWithLoadingAndRetryDialog<MetropolitanAreaDtoForWhOps>(client, null, "refused"));
                Assert.Equal("Error! Exit The Page And Try Again", toast);

                // Any other error code is rethrown, here through the overload that posts a body.
                var rethrown = await Assert.ThrowsAsync<ErrorCodeException>(() =>
                    requester.PostWithLoadingAndRetryDialog<object, object>(client, null, "quantity", new { Count = 2 }));
                Assert.Equal(WarehouseOpsErrorCode.CantPerformActionDueToCurrentQty, rethrown.ErrorCode);
            }
            finally
            {
                UserDialogs.ToastShown -= OnToast;
            }
        }

        [Fact]
        public async Task SavedCookie_GoesOutFromANewClientOfTheSameState()
        {
            string cookieSeen = null;
            using var server = new LoopbackServer(request =>
            {
                if (request.Url!.AbsolutePath == "/login")
                    return new(200, "{}", new Cookie("session", "abc123"));
                cookieSeen = request.Headers["Cookie"];
                return new(200, "{}");
            });
            // The static Yolk address is saved, pointed at this server for the test, and restored
            // in finally, because other tests share it.
            var yolkAddress = EggApiClients.YolkBaseAddress;
            EggApiClients.YolkBaseAddress = server.BaseAddress;
            try
            {
                var state = new DeviceState();
                var loginClient = Client(server, state);
                await loginClient.ApiPost<object>("login");
                // SaveCookies stores the login answer's cookie in the DeviceState. The second
                // client is created only after this step.
                loginClient.SaveCookies();

                await Client(server, state).Api<object>("me");

                // The header seen on /me is exactly name=value, without the path attribute the
                // server set.
                Assert.Equal("session=abc123", cookieSeen);
            }
            finally
            {
                EggApiClients.YolkBaseAddress = yolkAddress;
            }
        }

        [Fact]
        public void ApiPathBuilder_FormEncodesValuesInInsertionOrder()
        {
            var path = new ApiPathBuilder("api/WarehouseOps/ProductNameSearch")
                .WithQueryParameter("query", "rice & dal")
                .WithQueryParameter("warehouseId", 12)
                .WithQueryParameter("vendor", null)
                .ToString();

            // The space becomes +, & becomes %26, and a null value keeps its key with an empty
            // value. Parameters appear in the order they were added.
            Assert.Equal("api/WarehouseOps/ProductNameSearch?query=rice+%26+dal&warehouseId=12&vendor=", path);
        }
    }
}
