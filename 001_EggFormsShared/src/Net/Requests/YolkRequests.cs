/*
 * Wraps the authentication endpoints reached through one HttpClientWithState: logout, email login,
 * one-time-password login and requesting that password. Each call posts through the shared
 * ApiRequester against the same client. Both logins flag the request as an employee login. When a
 * user comes back, both save the client's cookies; a null result skips the save and is returned to
 * the caller unchanged.
 */
namespace Egg.Forms.Shared.Net.Requests
{
    using System.Threading.Tasks;
    using Wire.Domain.Customers;

    public class YolkRequests
    {
        private readonly HttpClientWithState _yolkClient;
        private readonly ApiRequester _apiRequester;

        public YolkRequests(HttpClientWithState yolkClient, ApiRequester apiRequester)
        {
            _apiRequester = apiRequester;
            _yolkClient = yolkClient;
        }

        public Task<NoContent> LogOut()
        {
            // Only this call passes a display message as the second argument; the others pass
            // null.
            return _apiRequester.PostWithLoadingAndRetryDialog<NoContent>(_yolkClient, "Logging Out...", "api/Auth/Logout");
        }

        public async Task<UserDto> EmailLogin(string email, string password)
        {
            var authModel = new AuthDto
            {
                Email = email,
                Password = password,
                IsEmployeeLogin = true
            };

            var userDto =
                await _apiRequester.PostWithLoadingAndRetryDialog<AuthDto, UserDto>(_yolkClient, null,
                    "api/Auth/Login", authModel);

            if (userDto != null)
            {
                _yolkClient.SaveCookies();
            }

            return userDto;
        }

        public async Task<UserDto> OtpLogin(string phoneNumber, string otp)
        {
            var mobileLoginRegisterDto = new MobileLoginRegisterDto
            {
                PhoneNumber = phoneNumber,
                Otp = otp,
                IsEmployeeLogin = true
            };

            var userDto =
                await _apiRequester.PostWithLoadingAndRetryDialog<MobileLoginRegisterDto, UserDto>(_yolkClient, null,
                    "api/Auth/OtpLogin", mobileLoginRegisterDto);
            
            if(userDto != null)
            {
                _yolkClient.SaveCookies();
            }

            return userDto;
        }

        public Task<OtpResultDto> RequestOtp(string phoneNumber, int requestOtpRetryAttempt)
        {
            var apiKey = "YOUR_API_KEY";
            // The API key, phone number and retry attempt count all travel as query parameters
            // built by ApiPathBuilder.
            var requestOtpPath = new ApiPathBuilder("/api/Auth/RequestOtpWithApiKey")
                .WithQueryParameter("apiKey", apiKey)
                .WithQueryParameter("PhoneNumber", phoneNumber)
                .WithQueryParameter("retryAttempt", requestOtpRetryAttempt)
                .ToString();
            return _apiRequester.PostWithLoadingAndRetryDialog<OtpResultDto>(_yolkClient, null, requestOtpPath);
        }
    }
}
