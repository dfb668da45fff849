/*
 * Creates an HttpClientWithState for the App Center REST API at BaseAddress. The client carries
 * the given device state, asks for JSON and gives up after 30 seconds.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Egg.Forms.Shared.State;

namespace Egg.Forms.Shared.Net
{
    public static class AppCenterAPI
    {
        public static readonly Uri BaseAddress = new Uri("https://api.appcenter.ms/v0.1/apps/Pelretec-Inc/Warehouse-Ops/");
        public static HttpClientWithState GetClient(BaseDeviceState deviceState)
        {
            var client = new HttpClientWithState(deviceState, new HttpClientHandler(), BaseAddress);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The four-argument TimeSpan takes days, hours, minutes and seconds.
            client.Timeout = new TimeSpan(0, 0, 0, 30);
            return client;
        }
    }
        
        
}
