/*
 * Wraps calls on an HttpClientWithState with a loading spinner, retry dialogs and crash reporting,
 * and returns the response, or default when none is obtained. All three methods run the same loop:
 * show the spinner if a message is given, await the call, hide the spinner and return. A
 * WebException is sorted by the status code stored in its Data. Unauthorized runs the stored
 * callback, while NotFound and every other code ask the user whether to try again. An
 * ErrorCodeException carrying OperationNotAllowed is toasted and other codes are rethrown; any
 * other exception is toasted and reported, which ends the loop.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Wire.ErrorCode;
using Microsoft.AppCenter.Crashes;

namespace Egg.Forms.Shared.Net
{
    public class ApiRequester
    {
        /// <summary>
        /// Run on a 401 response; the call then ends with default instead of retrying.
        /// </summary>
        private readonly Action _onUnAuthorized;

        public ApiRequester(Action onUnAuthorized)
        {
            _onUnAuthorized = onUnAuthorized;
        }


        /// <summary>
        /// Calls httpClient.Api and loops only while the user picks Try Again; a null
        /// loadingMessage means no spinner is shown.
        /// </summary>
        public async Task<T> GetWithLoadingAndRetryDialog<T>(HttpClientWithState httpClient, string loadingMessage, string apiPath,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // retry starts true so the body runs once, and it is cleared at the start of each
            // pass; only a confirmed dialog sets it again. Example: a 404 arrives and the user
            // taps Try Again, so the loop reruns with the spinner; tapping Cancel leaves retry
            // false and the method returns default(T).
            var retry = true;
            while (retry)
            {
                retry = false;
                try
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.ShowLoading(loadingMessage);

                    var response = await httpClient.Api<T>(apiPath, cancellationToken);
                    {
                        if (loadingMessage != null)
                            UserDialogs.Instance.HideLoading();

                        return response;
                    }
                }
                catch (WebException webException)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();

                    // The code is read from the exception's Data under the key statusCode and
                    // compared with an HttpStatusCode value. ApiTimeoutException is also a
                    // WebException, so it is handled in this block.
                    if (webException.Data["statusCode"] != null &&
                        webException.Data["statusCode"].Equals(HttpStatusCode.Unauthorized))
                    {
                        UserDialogs.Instance.HideLoading();
                        // retry stays false, so after the callback the loop ends and default(T) is
                        // returned.
                        _onUnAuthorized.Invoke();
                    }
                    else if (webException.Data["statusCode"] != null &&
                             webException.Data["statusCode"].Equals(HttpStatusCode.NotFound))
                    {
                        UserDialogs.Instance.HideLoading();

                        // ConfirmAsync yields true for Try Again and false for Cancel, and that
                        // value becomes the loop condition.
                        retry = await UserDialogs.Instance.ConfirmAsync(null, "Not Found", "Try Again", "Cancel");
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        // A missing status code, or any other one, shows the exception message and
                        // offers the same retry choice.
                        retry = await UserDialogs.Instance.ConfirmAsync(webException.Message, "Network Error",
                            "Try Again", "Cancel");
                    }
                }
                catch (ErrorCodeException errorCodeException)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();
                    
                    // Every ErrorCodeException is reported before its code is checked, including
                    // the ones that are rethrown.
                    Crashes.TrackError(errorCodeException);
                    
                    // OperationNotAllowed is not retried: the toast shows, the loop ends and
                    // default(T) is returned. Any other code reaches the caller through throw,
                    // which keeps the original stack.
                    if (errorCodeException.ErrorCode.Equals(WarehouseOpsErrorCode.OperationNotAllowed))
                    {
                        UserDialogs.Instance.Toast("Error! Exit The Page And Try Again");
                    }
                    else
                        throw;
                }
                catch (Exception exception)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();

                    UserDialogs.Instance.Toast("App Error. Try Again");
                    Crashes.TrackError(exception);
                }
            }

            // Reached only when no attempt returned a response. That is null for reference types
            // and zero for value types, so callers must check the result.
            return default(T);
        }

        /// <summary>
        /// Same flow as GetWithLoadingAndRetryDialog, but it calls httpClient.ApiPost with only a
        /// path.
        /// </summary>
        public async Task<T> PostWithLoadingAndRetryDialog<T>(HttpClientWithState httpClient, string loadingMessage, string apiPath,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var retry = true;
            while (retry)
            {
                retry = false;
                try
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.ShowLoading(loadingMessage);

                    var response = await httpClient.ApiPost<T>(apiPath, cancellationToken);
                    {
                        if (loadingMessage != null)
                            UserDialogs.Instance.HideLoading();

                        return response;
                    }
                }
                catch (WebException webException)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();

                    if (webException.Data["statusCode"] != null &&
                        webException.Data["statusCode"].Equals(HttpStatusCode.Unauthorized))
                    {
                        UserDialogs.Instance.HideLoading();
                        _onUnAuthorized.Invoke();
                    }
                    else if (webException.Data["statusCode"] != null &&
                             webException.Data["statusCode"].Equals(HttpStatusCode.NotFound))
                    {
                        UserDialogs.Instance.HideLoading();
                        retry = await UserDialogs.Instance.ConfirmAsync(null, "Not Found", "Try Again", "Cancel");
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        retry = await UserDialogs.Instance.ConfirmAsync(webException.Message, "Network Error",
                            "Try Again", "Cancel");
                    }
                }
                catch (ErrorCodeException errorCodeException)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();
                    
                    Crashes.TrackError(errorCodeException);
                    
                    if (errorCodeException.ErrorCode.Equals(WarehouseOpsErrorCode.OperationNotAllowed))
                    {
                        UserDialogs.Instance.Toast("Error! Exit The Page And Try Again");
                    }
                    else
                        throw;
                }
                catch (Exception exception)
                {
                    if (loadingMessage != null) UserDialogs.Instance.HideLoading();

                    UserDialogs.Instance.Toast("App Error. Try Again");
                    Crashes.TrackError(exception);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Same flow again, passing message to httpClient.ApiPost; the same message instance is
        /// sent again on each retry.
        /// </summary>
        public async Task<TResponse> PostWithLoadingAndRetryDialog<TMessage, TResponse>(
            HttpClientWithState httpClient, string loadingMessage, string apiPath, TMessage message,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var retry = true;
            while (retry)
            {
                retry = false;
                try
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.ShowLoading(loadingMessage);

                    var response = await httpClient.ApiPost<TMessage, TResponse>(apiPath, message, cancellationToken);
                    {
                        if (loadingMessage != null)
                            UserDialogs.Instance.HideLoading();

                        return response;
                    }
                }
                catch (WebException webException)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();

                    if (webException.Data["statusCode"] != null &&
                        webException.Data["statusCode"].Equals(HttpStatusCode.Unauthorized))
                    {
                        UserDialogs.Instance.HideLoading();
                        _onUnAuthorized.Invoke();
                    }
                    else if (webException.Data["statusCode"] != null &&
                             webException.Data["statusCode"].Equals(HttpStatusCode.NotFound))
                    {
                        UserDialogs.Instance.HideLoading();
                        retry = await UserDialogs.Instance.ConfirmAsync(null, "Not Found", "Try Again", "Cancel");
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        retry = await UserDialogs.Instance.ConfirmAsync(webException.Message, "Network Error",
                            "Try Again", "Cancel");
                    }
                }
                catch (ErrorCodeException errorCodeException)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();
                    
                    Crashes.TrackError(errorCodeException);
                    
                    if (errorCodeException.ErrorCode.Equals(WarehouseOpsErrorCode.OperationNotAllowed))
                    {
                        UserDialogs.Instance.Toast("Error! Exit The Page And Try Again");
                    }
                    else
                        throw;
                }
                catch (Exception exception)
                {
                    if (loadingMessage != null)
                        UserDialogs.Instance.HideLoading();
                    
                    UserDialogs.Instance.Toast("App Error. Try Again");
                    Crashes.TrackError(exception);
                }
            }

            // Returned after a Cancel, after the Unauthorized callback, after OperationNotAllowed
            // or after a caught general error.
            return default(TResponse);
        }
    }
}
