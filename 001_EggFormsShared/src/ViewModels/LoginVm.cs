/*
 * Each command checks its fields, alerts and stops when they are blank, and then calls
 * YolkRequests. The two login commands share LogIn, while RequestOtp sets IsOtpRequested and
 * toasts the server's message. An ErrorCodeException from any request becomes a Login Failed
 * alert. The session host is looked up on each use, so a null host means whatever
 * Application.Current is at that moment.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Forms.Shared.Extensions;
using Egg.Forms.Shared.Net;
using Egg.Forms.Shared.Net.Requests;
using Egg.Forms.Shared.State;
using Egg.Wire.Domain.Customers;
using Egg.Wire.ErrorCode;
using Xamarin.Forms;

namespace Egg.Forms.Shared.ViewModels
{
    /// <summary>
    /// Logs a staff member in, by email and password or by phone number and a one-time password.
    /// On success the user and the session cookies are in the device state, the loading dialog is
    /// shown, and the caller's callback runs (and hides it).
    /// </summary>
    public class LoginVm : INotifyPropertyChanged
    {
        private readonly ISessionHost _sessionHost;
        private readonly Func<Task> _onLoggedIn;
        /// <summary>
        /// Counts the OTP requests made by this instance and is sent with each one; it is never
        /// reset, so a second request after a first sends 2.
        /// </summary>
        private int _otpRequestAttempt;

        /// <param name="sessionHost">Where the session is kept; null for the running app.</param>
        public LoginVm(ISessionHost sessionHost, Func<Task> onLoggedIn, string appVersion)
        {
            _sessionHost = sessionHost;
            _onLoggedIn = onLoggedIn;
            AppVersion = appVersion;
            EmailLoginCommand = new Command(async () => await EmailLogin());
            RequestOtpCommand = new Command(async () => await RequestOtp());
            OtpLoginCommand = new Command(async () => await OtpLogin());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string AppVersion { get; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string PhoneNumber { get; set; }
        public string Otp { get; set; }

        private bool _isOtpRequested;
        public bool IsOtpRequested
        {
            get => _isOtpRequested;
            private set
            {
                _isOtpRequested = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsOtpRequested)));
            }
        }

        public Command EmailLoginCommand { get; }
        public Command RequestOtpCommand { get; }
        public Command OtpLoginCommand { get; }

        /// <summary>
        /// When no host was passed, Application.Current must implement ISessionHost, or the cast
        /// throws InvalidCastException.
        /// </summary>
        private ISessionHost SessionHost => _sessionHost ?? (ISessionHost) Application.Current;

        /// <summary>
        /// A new instance is built on each access from the host's current device state and
        /// requester.
        /// </summary>
        private YolkRequests YolkRequests =>
            new YolkRequests(SessionHost.DeviceState.GetYolkClient(), SessionHost.ApiRequester);

        private async Task EmailLogin()
        {
            // The password is checked only for emptiness and is sent as typed, while the email is
            // trimmed.
            if (string.IsNullOrWhiteSpace(Email) || string.IsNullOrEmpty(Password))
            {
                await UserDialogs.Instance.AlertAsync("Enter your email and password.", "Login");
                return;
            }
            await LogIn(() => YolkRequests.EmailLogin(Email.Trim(), Password));
        }

        private async Task RequestOtp()
        {
            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                await UserDialogs.Instance.AlertAsync("Enter your phone number.", "Login");
                return;
            }
            try
            {
                // The counter is raised before the request, so it advances even when the request
                // throws or returns null.
                var result = await YolkRequests.RequestOtp(PhoneNumber.Trim(), ++_otpRequestAttempt);
                if (result == null)
                    return;
                // A refused send after an accepted one sets this back to false.
                IsOtpRequested = result.IsSent;
                UserDialogs.Instance.Toast(result.Message);
            }
            catch (ErrorCodeException e)
            {
                await UserDialogs.Instance.AlertAsync(e.Message.ExtractErrorMessage(), "Login Failed");
            }
        }

        private async Task OtpLogin()
        {
            if (string.IsNullOrWhiteSpace(PhoneNumber) || string.IsNullOrWhiteSpace(Otp))
            {
                await UserDialogs.Instance.AlertAsync("Enter your phone number and the one-time password.", "Login");
                return;
            }
            await LogIn(() => YolkRequests.OtpLogin(PhoneNumber.Trim(), Otp.Trim()));
        }

        private async Task LogIn(Func<Task<UserDto>> login)
        {
            UserDto user;
            try
            {
                user = await login();
            }
            catch (ErrorCodeException e)
            {
                // The exception message has the form EnumName:Member, e.g.
                // AuthErrorCode:InvalidOtp; exceptions of other types pass out of LogIn uncaught.
                await UserDialogs.Instance.AlertAsync(e.Message.ExtractErrorMessage(), "Login Failed");
                return;
            }
            // A null user means the request gave nothing; its dialog has told the user why.
            if (user == null)
                return;

            // The user is stored before the loading dialog and the callback, so the callback
            // already finds it in the device state.
            SessionHost.DeviceState.CurrentUser = user;
            UserDialogs.Instance.ShowLoading("Logging In...");
            await _onLoggedIn();
        }
    }
}
