using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using CynoRex.Device;
using Xunit;

namespace CynoRex.Tests
{
    /// <summary>
    /// The app as the program joins it, on the device stand-in against the backend stand-in
    /// in-process: commands go in as a user types them, the screen comes back as text.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly SynchronizationContext _testContext = SynchronizationContext.Current;
        private readonly string _storage = Path.Combine(Path.GetTempPath(), "cynorex-test-" + Guid.NewGuid());
        private DeviceHost _device;

        public AppSession()
        {
            Backend = BackendHost.Start().GetAwaiter().GetResult();
            Start();
        }

        public BackendHost Backend { get; }
        public CynoRex.Core.App App => _device.App;
        public string Screen { get; private set; }

        /// <summary>Quits the app and starts it again on the same device.</summary>
        public void Restart()
        {
            _device.Execute("quit");
            _device.Dispose();
            Start();
        }

        private void Start()
        {
            _device = new DeviceHost(_storage, Egg.Forms.Shared.Net.EggApiClients.FarmBaseAddress);
            Screen = _device.Start();
        }

        public string Do(string command) => Screen = _device.Execute(command);

        public string Type(string placeholder, string text) => Do($"type {Number($"entry \"{placeholder}\"")} {text}");

        public string Tap(string text) => Do($"tap {Number($"button \"{text}\"")}");

        public string Tool(string text) => Do($"tool {Number(text)}");

        /// <summary>Taps the row showing just the text, or else the first row holding it, in the first list.</summary>
        public string Row(string text)
        {
            var row = Regex.Match(Screen, $@"\((\d+)\) {Regex.Escape(text)}\r?$", RegexOptions.Multiline);
            if (!row.Success)
                row = Regex.Match(Screen, $@"\((\d+)\) [^\n]*{Regex.Escape(text)}");
            Assert.True(row.Success, $"no row '{text}' on:\n{Screen}");
            return Do($"row {Number("list")} {row.Groups[1].Value}");
        }

        public string Answer(string answer) => Do($"answer {answer}");

        /// <summary>A session of the seed's root user at one of the Dhaka warehouses.</summary>
        public static AppSession At(string warehouse)
        {
            var session = new AppSession();
            session.LogIn("admin@egg.test");
            session.Row("Dhaka");
            session.Row(warehouse);
            return session;
        }

        public string LogIn(string email, string password = "egg123")
        {
            Type("Email", email);
            Type("Password", password);
            return Tap("Login");
        }

        public string Number(string text)
        {
            var usable = Regex.Match(Screen, $@"\[(\d+)\] (?:(?!\[\d+\])[^\n])*{Regex.Escape(text)}");
            Assert.True(usable.Success, $"nothing '{text}' on:\n{Screen}");
            return usable.Groups[1].Value;
        }

        public void Dispose()
        {
            _device.Dispose();
            SynchronizationContext.SetSynchronizationContext(_testContext);
            Backend.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Directory.Delete(_storage, true);
        }
    }
}
