// Stand-in for the Acr.UserDialogs package (not served here): the members the app calls.
// Alerts and confirms go through Xamarin.Forms (the main page's DisplayAlert), so whatever shows
// the app's pages shows and answers them; the loading text and toasts are raised as events for
// the screen to show.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        void ShowLoading(string title = null);
        void HideLoading();
        void Toast(string title, TimeSpan? dismissTimer = null);
        void Toast(ToastConfig config);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new FormsUserDialogs();

        /// <summary>
        /// The text of the loading indicator while it shows, else null.
        /// </summary>
        public static string LoadingText { get; private set; }

        public static event Action<string> LoadingChanged;
        public static event Action<ToastConfig> ToastShown;

        /// <summary>
        /// The platform host calls this once at start; the host object is not needed here.
        /// </summary>
        public static void Init(object host = null)
        {
        }

        private class FormsUserDialogs : IUserDialogs
        {
            private static Page MainPage => Application.Current.MainPage;

            public void Alert(string message, string title = null, string okText = null) =>
                _ = AlertAsync(message, title, okText);

            public Task AlertAsync(string message, string title = null, string okText = null) =>
                MainPage.DisplayAlert(title, message, okText ?? "OK");

            public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null) =>
                MainPage.DisplayAlert(title, message, okText ?? "OK", cancelText ?? "Cancel");

            public void ShowLoading(string title = null) => SetLoading(title ?? "Loading");

            public void HideLoading() => SetLoading(null);

            public void Toast(string title, TimeSpan? dismissTimer = null)
            {
                var config = new ToastConfig(title);
                Toast(dismissTimer == null ? config : config.SetDuration(dismissTimer.Value));
            }

            public void Toast(ToastConfig config) => ToastShown?.Invoke(config);

            private static void SetLoading(string text)
            {
                LoadingText = text;
                LoadingChanged?.Invoke(text);
            }
        }
    }

    public enum ToastPosition
    {
        Bottom,
        Top
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; }
        public ToastPosition Position { get; private set; }
        public TimeSpan Duration { get; private set; } = TimeSpan.FromSeconds(3);

        public ToastConfig SetPosition(ToastPosition position)
        {
            Position = position;
            return this;
        }

        public ToastConfig SetDuration(TimeSpan duration)
        {
            Duration = duration;
            return this;
        }
    }
}
