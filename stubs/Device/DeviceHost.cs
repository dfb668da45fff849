// Part of the device stand-in (see Program.cs): the host's part of MainActivity. It sets up the
// platform for Xamarin.Forms on the calling thread, starts the app against the given servers and
// carries out screen commands, each time running the app until it is idle.
using CynoRex.Core;
using CynoRex.Core.Plugins;
using CynoRex.Core.Requests;
using CynoRex.Core.State;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using EggApiClients = Egg.Forms.Shared.Net.EggApiClients;

namespace CynoRex.Device;

public sealed class DeviceHost : IDisposable
{
    private readonly Screen _screen;

    public DeviceHost(string storageFolder, Uri apiUrl)
    {
        Loop = new MainLoop();
        SynchronizationContext.SetSynchronizationContext(Loop);
        var platform = new PlatformServices(Loop);
        Xamarin.Forms.Device.PlatformServices = platform;
        Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
        DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
        DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(storageFolder));
        Scanner = new QrCodeScanner();
        DependencyService.RegisterSingleton<IQrCodeScanner>(Scanner);
        XamSvg.Setup.InitSvgLib();
        Acr.UserDialogs.UserDialogs.Init();
        EggApiClients.YolkBaseAddress = EggApiClients.FarmBaseAddress = EggApiClients.TransportBaseAddress = apiUrl;
        _screen = new Screen(Scanner);
        Loop.IsWaitingForUser = () => _screen.IsWaitingForUser;
    }

    public MainLoop Loop { get; }
    public QrCodeScanner Scanner { get; }
    public App App { get; private set; }

    /// <summary>
    /// Starts the app as MainActivity does and gives the first screen.
    /// </summary>
    public string Start()
    {
        App = new App(new DeviceState { CurrentAppVersion = "1.0" });
        App.SendStart();
        // As MainActivity.OnStart: a restored session's performance figures are fetched again.
        if (App.State.CurrentUser != null)
            Loop.Invoke(async () => App.SetEmployeePerformanceTrackingData(
                await new FarmRequests(App.State.EggFarmClient, App.ApiRequester).GetEmployeePerformanceTrackingData()));
        return ShowWhenIdle();
    }

    /// <summary>
    /// Carries out one command and gives the screen after it; null after quit.
    /// </summary>
    public string Execute(string command)
    {
        if (_screen.Execute(command))
            return ShowWhenIdle();
        App.SendSleep();
        Loop.RunUntilIdle();
        return null;
    }

    private string ShowWhenIdle()
    {
        do
            Loop.RunUntilIdle();
        while (_screen.UpdateVisiblePages());
        return _screen.Render();
    }

    public void Dispose() => _screen.Dispose();
}
