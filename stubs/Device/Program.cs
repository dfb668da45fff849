// Stand-in for the Android device that runs the app (004_CynoRexDroid's MainActivity and the
// Android host around it): a console program. It does the host's part of MainActivity (platform
// services for Xamarin.Forms, UserDialogs and XamSvg setup, DeviceState and App), points the
// app's three servers at EGG_API_URL (default http://127.0.0.1:5080/), keeps the app's saved
// properties in a per-user folder (EGG_DEVICE_STORAGE, default ~/.cynorex-device), and stands in
// for the screen and the QR camera: it prints the visible page and reads typed commands
// (see Screen.Execute) from standard input. It holds no logic of the app.
using System.Collections.Concurrent;
using CynoRex.Device;

var storage = Environment.GetEnvironmentVariable("EGG_DEVICE_STORAGE")
              ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cynorex-device");
var apiUrl = new Uri(Environment.GetEnvironmentVariable("EGG_API_URL") ?? "http://127.0.0.1:5080/");
using var device = new DeviceHost(storage, apiUrl);

var input = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
        input.Add(line);
    input.Add("quit");
}) { IsBackground = true }.Start();

Console.WriteLine(device.Start());
while (true)
{
    var command = device.Loop.RunUntil(input);
    Console.WriteLine($"> {command}");
    var screen = device.Execute(command);
    if (screen == null)
        break;
    Console.WriteLine(screen);
}
