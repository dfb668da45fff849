using System.Threading.Tasks;
using CynoRex.Core.Forms.DataModels;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Pages.Factories;
using CynoRex.Core.Plugins;
using CynoRex.Core.State;
using Egg.Forms.Shared.Net;
using Egg.Forms.Shared.Net.Requests;
using Egg.Forms.Shared.Plugins;
using Egg.Forms.Shared.State;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Customers;
using Xamarin.Forms;

namespace CynoRex.Core
{
    /// <summary>
    /// The app: its session state, the requests' runner, the saved preferences and the one
    /// navigation stack every page goes through.
    /// </summary>
    public class App : Application, ISessionHost
    {
        public App(DeviceState deviceState)
        {
            State = deviceState;
            ApiRequester = new ApiRequester(EndSession);
            Preferences = new FormsPreferences();
            QrCodeScanner = DependencyService.Get<IQrCodeScanner>();

            // The saved session, if any: the home menu when a warehouse was chosen, else login.
            State.CurrentUser = Preferences.Get<UserDto>(BaseDeviceState.UserKey);
            State.CookieJson = Preferences.Get<string>(BaseDeviceState.CookieKey);
            State.MetropolitanArea = Preferences.Get<MetropolitanAreaDtoForWhOps>(DeviceState.MetropolitanAreaKey);
            State.Warehouse = Preferences.Get<WarehouseDtoForWhOps>(DeviceState.WarehouseKey);

            MainPage = new NavigationPage(State.CurrentUser != null && State.Warehouse != null
                ? new HomePageFactory(this).HomePage
                : (Page) new LoginPageFactory(this).LoginPage);
        }

        public static new App Current => (App) Application.Current;

        public DeviceState State { get; }
        public ApiRequester ApiRequester { get; }
        public IPreferences Preferences { get; }
        public IQrCodeScanner QrCodeScanner { get; }

        private ShipmentOpsManager _shipmentOpsManager;
        /// <summary>
        /// The shipment lists of the current warehouse; a new warehouse gets a new manager.
        /// </summary>
        public ShipmentOpsManager ShipmentOpsManager =>
            _shipmentOpsManager != null && _shipmentOpsManager.Warehouse == State.Warehouse
                ? _shipmentOpsManager
                : _shipmentOpsManager = new ShipmentOpsManager(State.Warehouse);

        BaseDeviceState ISessionHost.DeviceState => State;

        public bool IsNonTabbedPage { get; set; }
        public bool IsTabbedProductOpsPage { get; set; }
        public string SelectedTabTitle { get; set; }

        /// <summary>
        /// What this user holds locked on the server, so a page can release it when it appears
        /// again.
        /// </summary>
        public int? LockedProductVariantId { get; set; }
        public int? LockedShipmentId { get; set; }
        public ThingState? LockedThingsState { get; set; }

        private NavigationPage Navigation => (NavigationPage) MainPage;

        public Task NavigateTo(Page page) => Navigation.PushAsync(page);

        public Task NavigateToAndMakeRoot(Page page)
        {
            MainPage = new NavigationPage(page);
            return Task.CompletedTask;
        }

        public Task PopPage() => Navigation.PopAsync();

        /// <summary>
        /// Ends the session on the server and here, and shows the login page. With removeHistory
        /// the saved metropolitan area and warehouse go too.
        /// </summary>
        public async Task Logout(bool removeHistory)
        {
            await new YolkRequests(State.GetYolkClient(), ApiRequester).LogOut();
            if (removeHistory)
            {
                State.MetropolitanArea = null;
                State.Warehouse = null;
                Preferences.Save(DeviceState.MetropolitanAreaKey, null);
                Preferences.Save(DeviceState.WarehouseKey, null);
            }
            EndSession();
        }

        /// <summary>
        /// The session is over (logged out, or the server no longer knows it): the user and the
        /// cookies are forgotten and the login page is shown.
        /// </summary>
        private void EndSession()
        {
            State.CurrentUser = null;
            State.CookieJson = null;
            Preferences.Save(BaseDeviceState.UserKey, null);
            Preferences.Save(BaseDeviceState.CookieKey, null);
            MainPage = new NavigationPage(new LoginPageFactory(this).LoginPage);
        }

        public void SetEmployeePerformanceTrackingData(EmployeePerformanceTrackingDto data)
        {
            if (data == null)
                return;
            State.PickedThingsCountBaseTarget = data.PickedThingsCountBaseTarget;
            State.PickedThingsCountTargetIncrement = data.PickedThingsCountTargetIncrement;
            State.PickedThingsCountBaseIncentive = data.PickedThingsCountBaseIncentive;
            State.PickedThingsCountNextIncentive = data.PickedThingsCountNextIncentive;
            State.PickedThingsCount = data.PickedThingsCount;
        }
    }
}
