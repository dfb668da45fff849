using System;
using System.Linq;
using System.Threading.Tasks;
using Egg.Forms.Shared.Net;
using Microsoft.AspNetCore.Builder;

namespace CynoRex.Tests
{
    /// <summary>
    /// The backend stand-in, started in-process on a free loopback port with a fresh copy of its
    /// seed data, and the app's three server addresses pointed at it.
    /// </summary>
    public sealed class BackendHost : IAsyncDisposable
    {
        private readonly WebApplication _app;

        private BackendHost(WebApplication app) => _app = app;

        /// <summary>The stand-in's data, as its endpoints see it.</summary>
        public EggBackend.Store Store => (EggBackend.Store) _app.Services.GetService(typeof(EggBackend.Store));

        public static async Task<BackendHost> Start()
        {
            var app = EggBackend.Backend.Create(Array.Empty<string>(), "http://127.0.0.1:0");
            await app.StartAsync();
            var address = new Uri(app.Urls.First() + "/");
            EggApiClients.YolkBaseAddress = EggApiClients.FarmBaseAddress = EggApiClients.TransportBaseAddress = address;
            return new BackendHost(app);
        }

        public ValueTask DisposeAsync() => _app.DisposeAsync();
    }
}
