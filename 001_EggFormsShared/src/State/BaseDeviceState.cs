using System.ComponentModel;
using System.Linq;
using Egg.Forms.Shared.Exceptions;
using Egg.Forms.Shared.Exceptions.Enumerations;
using Egg.Forms.Shared.Net;
using Egg.Wire.Domain.Customers;

namespace Egg.Forms.Shared.State
{
    /// <summary>
    /// The session every app built on these libraries keeps: the logged-in user and the cookies
    /// that go with it, saved under UserKey and CookieKey.
    /// </summary>
    public abstract class BaseDeviceState : INotifyPropertyChanged
    {
        public const string UserKey = "USER";
        public const string CookieKey = "COOKIE";

        public event PropertyChangedEventHandler PropertyChanged;

        private UserDto _currentUser;
        public UserDto CurrentUser
        {
            get => _currentUser;
            set
            {
                _currentUser = value;
                Update(nameof(CurrentUser));
            }
        }

        private string _cookieJson;
        /// <summary>
        /// The session cookies as CookieContainerExtensions.Serialize writes them.
        /// </summary>
        public string CookieJson
        {
            get => _cookieJson;
            set
            {
                _cookieJson = value;
                Update(nameof(CookieJson));
            }
        }

        /// <summary>
        /// A logged-in user must come with at least one saved cookie, or no later call would be
        /// authorized.
        /// </summary>
        public void PerformCookieInitializationChecks()
        {
            if (CurrentUser != null && !CookieContainerExtensions.Deserialize(CookieJson).Any())
                throw new FormsSharedException(NetExceptionCode.CookieException, "No session cookie was saved for the logged-in user.");
        }

        protected void Update(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
