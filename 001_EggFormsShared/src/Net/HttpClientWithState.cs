/*
 * Wraps HttpClient so requests share a cookie container that is restored from, and saved back to,
 * a device state as JSON. Api sends GET requests with retries, while both ApiPost overloads send a
 * single POST. All three pass the response to ReadResponse, which deserializes a success body or
 * throws an error built from the failure body. SaveCookies writes the live cookies back into the
 * device state.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Egg.Forms.Shared.State;
using Egg.Wire.ErrorCode;
using Newtonsoft.Json.Linq;

namespace Egg.Forms.Shared.Net
{
    public class HttpClientWithState : HttpClient
    {
        /// <summary>
        /// May be null; the constructor then starts with empty cookies and SaveCookies throws.
        /// </summary>
        private readonly BaseDeviceState _deviceState;
        /// <summary>
        /// The same instance is set on the handler, so cookies the server sets land here and
        /// SaveCookies sees them.
        /// </summary>
        private readonly CookieContainer _cookieContainer;

        public HttpClientWithState(BaseDeviceState deviceState, HttpClientHandler handler, Uri baseAddress) : base(handler)
        {
            _deviceState = deviceState;
            BaseAddress = baseAddress;

            // Reuses saved cookies when the state holds non-empty JSON, deserialized against the
            // given base address.
            if (_deviceState != null && !string.IsNullOrEmpty(_deviceState.CookieJson))
                _cookieContainer = handler.CookieContainer = _deviceState.CookieJson.Deserialize(baseAddress);
            else
                _cookieContainer = handler.CookieContainer = CookieContainerExtensions.NewWithDefaultSettings();
        }

        /// <summary>
        /// Only WebException triggers a retry. With retries = 3 a failing request runs at most
        /// three times, and the third failure is rethrown to the caller.
        /// </summary>
        public async Task<T> Api<T>(string apiPath, CancellationToken cancellationToken = default(CancellationToken), int retries = 3)
        {
            while (retries > 0)
            {
                try
                {
                    try
                    {
                        var response = await GetAsync(apiPath, cancellationToken);
                        return await ReadResponse<T>(response, cancellationToken);
                    }
                    catch (OperationCanceledException ex)
                    {
                        // canceled by cancellationToken
                        if (cancellationToken.IsCancellationRequested)
                            throw;

                        // timed out somehow else (not the cancellationToken)
                        throw new WebException("The network request timed out.", ex);
                    }
                }
                catch (WebException)
                {
                    // Count attempts down so the final WebException propagates instead of being
                    // swallowed.
                    retries -= 1;
                    if (retries == 0)
                        throw;
                }
            }
            throw new InvalidOperationException("Retries exceeded, but this exception shouldn't have been thrown");
        }

        /// <summary>
        /// Serializes message as JSON, with no retry, unlike Api.
        /// </summary>
        public async Task<TResponse> ApiPost<TMessage, TResponse>(string apiPath, TMessage message, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var response = await this.PostAsJsonAsync(apiPath, message, cancellationToken);
                return await ReadResponse<TResponse>(response, cancellationToken);
            }
            catch (OperationCanceledException ex)
            {
                // canceled by cancellationToken
                if (cancellationToken.IsCancellationRequested)
                    throw;

                // timed out somehow else (not the cancellationToken)
                throw new WebException("The network request timed out.", ex);
            }
        }

        /// <summary>
        /// Posts an empty string body, for endpoints that take no message.
        /// </summary>
        public async Task<T> ApiPost<T>(string apiPath, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var response = await PostAsync(apiPath, new StringContent(""), cancellationToken);
                return await ReadResponse<T>(response, cancellationToken);
            }
            catch (OperationCanceledException ex)
            {
                // canceled by cancellationToken
                if (cancellationToken.IsCancellationRequested)
                    throw;

                // timed out somehow else (not the cancellationToken)
                throw new WebException("The network request timed out.", ex);
            }
        }

        /// <summary>
        /// Non-success responses always throw: ErrorCodeException when the body carries a
        /// recognisable error code, otherwise WebException.
        /// </summary>
        private static async Task<T> ReadResponse<T>(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            if (response.IsSuccessStatusCode)
                return await response.Content.ReadAsAsync<T>(cancellationToken);

            var errorJson = await response.Content.ReadAsStringAsync();
            Exception error = null;
            try
            {
                dynamic o = JObject.Parse(errorJson);
                // Accepts either an "Error" string or an "ExceptionType" plus "ExceptionMessage"
                // pair before looking further.
                if (o["Error"].Value is string || o["ExceptionType"].Value is string && o["ExceptionMessage"].Value is string)
                {
                    var errorMessage = "";
                    var isErrorCode = false;

                    if (o["Error"].Value is string)
                        errorMessage = (string) o["Error"].Value;
                    
                    // Only an explicit true "IsErrorCode" turns the message into a typed error
                    // code.
                    if (o["IsErrorCode"].Value is bool)
                        isErrorCode = (bool) o["IsErrorCode"].Value;
                    
                    if (isErrorCode)
                    {
                        // Expects exactly "EnumName:MemberName"; for "Foo:Bar", Foo is looked up
                        // as Egg.Wire.ErrorCode.Foo and Bar is parsed as its member. Any other
                        // shape falls through to WebException.
                        var errorCodeParts = errorMessage.Split(':');
                        if (errorCodeParts.Length == 2)
                        {
                            var fromErrorCodeString = errorCodeParts[1];
                            var assembly = typeof(ErrorCodeException).GetTypeInfo().Assembly;
                            // The enum must live in the same assembly as ErrorCodeException.
                            var enumType = assembly.GetType($"Egg.Wire.ErrorCode.{errorCodeParts[0]}");
                            // A missing type or unknown member throws here, and the empty catch
                            // below turns that into the generic WebException path.
                            var errorCode = Enum.Parse(enumType, fromErrorCodeString);
                            error = Activator.CreateInstance(typeof(ErrorCodeException), new object[] { errorCode }) as Exception;
                            if(error != null)
                                error.Data["json"] = o["Data"]; // add additional error data
                        }
                    }
                }
            }
            catch (Exception) { }
            if (error == null)
            {
                // Fallback for unparseable bodies or plain errors, naming the status code and
                // request path.
                error = new WebException($"HTTP {response.StatusCode} while requesting {response.RequestMessage.RequestUri.AbsolutePath}");
            }
            // Attached to whichever exception is thrown, so callers can branch on the HTTP status.
            error.Data["statusCode"] = response.StatusCode;
            throw error;
        }

        public void SaveCookies()
        {
            if (_deviceState == null) 
                throw new ArgumentNullException(nameof(_deviceState));

            // Serializes against EggApiClients.YolkBaseAddress, not the address passed to the
            // constructor.
            _deviceState.CookieJson = _cookieContainer.Serialize(EggApiClients.YolkBaseAddress);
        }
    }
}
