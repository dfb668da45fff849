// Stand-in for the Android device that runs the app (004_CynoRexDroid's MainActivity and the
// Android host around it): a console program. It does the host's part of MainActivity (platform
// services for Xamarin.Forms, UserDialogs and XamSvg setup, DeviceState and App), points the
// app's three servers at EGG_API_URL (default http://127.0.0.1:5080/), keeps the app's saved
// properties in a per-user folder (EGG_DEVICE_STORAGE, default ~/.cynorex-device), and stands in
// for the screen and the QR camera: it prints the visible page and reads typed commands
// (see Screen.Execute) from standard input. It holds no logic of the app.
using System.Collections.Concurrent;
using CynoRex.Core;
using CynoRex.Core.Plugins;
using CynoRex.Core.State;
using CynoRex.Device;
using EggApiClients = Egg.Forms.Shared.Net.EggApiClients;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

var loop = new MainLoop();
SynchronizationContext.SetSynchronizationContext(loop);

var platform = new PlatformServices(loop);
Xamarin.Forms.Device.PlatformServices = platform;
Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
var storage = Environment.GetEnvironmentVariable("EGG_DEVICE_STORAGE")
              ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cynorex-device");
DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(storage));
var scanner = new QrCodeScanner();
DependencyService.RegisterSingleton<IQrCodeScanner>(scanner);
XamSvg.Setup.InitSvgLib();
Acr.UserDialogs.UserDialogs.Init();

var apiUrl = new Uri(Environment.GetEnvironmentVariable("EGG_API_URL") ?? "http://127.0.0.1:5080/");
EggApiClients.YolkBaseAddress = EggApiClients.FarmBaseAddress = EggApiClients.TransportBaseAddress = apiUrl;

var screen = new Screen(scanner);
var input = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
        input.Add(line);
    input.Add("quit");
}) { IsBackground = true }.Start();

var app = new App(new DeviceState { CurrentAppVersion = "1.0" });
app.SendStart();
ShowWhenIdle();

while (true)
{
    var command = loop.RunUntil(input);
    Console.WriteLine($"> {command}");
    if (!screen.Execute(command))
        break;
    ShowWhenIdle();
}
app.SendSleep();
loop.RunUntilIdle();

void ShowWhenIdle()
{
    do
        loop.RunUntilIdle();
    while (screen.UpdateVisiblePages());
    screen.Render();
}
