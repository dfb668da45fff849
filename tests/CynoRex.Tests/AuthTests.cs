/*
 * Exercises login, logout and the update check through the app's request classes, against a
 * backend that BackendHost.Start creates anew for each test and points the app's server addresses
 * at. Each test builds its own DeviceState, whose CookieJson shows whether a session cookie was
 * saved. The ApiRequester callback in the first test counts the unauthorized answers that reach
 * it.
 */
using System.Threading.Tasks;
using CynoRex.Core.Requests;
using CynoRex.Core.State;
using Egg.Forms.Shared.Net;
using Egg.Forms.Shared.Net.Requests;
using Egg.Wire.ErrorCode;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// The session calls of YolkRequests against the backend stand-in.
    /// </summary>
    public class AuthTests
    {
        [Fact]
        public async Task EmailLogin_KeepsTheSessionCookieUntilLogout()
        {
            // The await using disposes the backend when the test ends, so the next test starts
            // from unchanged seed data.
            await using var backend = await BackendHost.Start();
            var state = new DeviceState();
            var unauthorizedCalls = 0;
            // The counter is checked at the end: exactly one unauthorized answer, the one after
            // logout, must reach this callback.
            var requester = new ApiRequester(() => unauthorizedCalls++);
            var yolk = new YolkRequests(state.GetYolkClient(), requester);

            var user = await yolk.EmailLogin("admin@egg.test", "egg123");

            Assert.Equal("Ayesha Admin", user.Name);
            Assert.Contains("WarehouseOpsAppReadAccess", user.Permissions[0]);
            Assert.Contains("EggSession", state.CookieJson);
            // The farm client comes from the same DeviceState as the login. Getting two areas back
            // shows the saved session is in use.
            var farm = new FarmRequests(state.EggFarmClient, requester);
            Assert.Equal(2, (await farm.GetAllMetropolitanAreas()).Count);

            await yolk.LogOut();

            // After logout the same call yields null instead of throwing. The count of 1 shows the
            // requester passed the refusal to the callback.
            Assert.Null(await farm.GetAllMetropolitanAreas());
            Assert.Equal(1, unauthorizedCalls);
        }

        [Fact]
        public async Task LatestAppUpdate_IsReadFromTheServerForTheUpdateCheckBeforeAnyLogin()
        {
            await using var backend = await BackendHost.Start();
            var state = new DeviceState();
            var requester = new ApiRequester(() => { });

            var update = await new FarmRequests(state.EggFarmClient, requester).GetLatestAppUpdate();

            Assert.Equal(("1", false), (update.Version, update.MandatoryUpdate));
        }

        [Theory]
        [InlineData("admin@egg.test", "wrong")]
        [InlineData("nobody@egg.test", "egg123")]
        public async Task EmailLogin_RefusesAWrongPasswordOrAnUnknownUser(string email, string password)
        {
            await using var backend = await BackendHost.Start();
            var state = new DeviceState();
            var yolk = new YolkRequests(state.GetYolkClient(), new ApiRequester(() => { }));

            var refused = await Assert.ThrowsAsync<ErrorCodeException>(() => yolk.EmailLogin(email, password));

            // A wrong password and an unknown user give the same error code, and neither leaves a
            // cookie in the state.
            Assert.Equal(AuthErrorCode.InvalidCredentials, refused.ErrorCode);
            Assert.Null(state.CookieJson);
        }
    }
}
