/*
 * Builds HttpClientWithState instances for the yolk, farm and transport services, whose host names
 * come from the compile-time Environment constant. The private properties turn that constant into
 * a host prefix and infix, and the static addresses are computed from them once. Each extension
 * method passes its address to GetClientWithBaseAddress. Every client gets a fresh handler, a JSON
 * Accept header, an X-Egg-ClientApp header naming FarmerApp and a 30-second timeout.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Egg.Wire.Net;
using Egg.Forms.Shared.State;

namespace Egg.Forms.Shared.Net
{
    public static class EggApiClients
    {
        /// <summary>
        /// Changing this to Staging changes all three addresses when the type initializes.
        /// </summary>
        private const Environment Environment = Forms.Shared.Net.Environment.Production;

        private static string UrlInfix
        {
            get
            {
                 // Production adds nothing, and Staging puts -stage after the service name, so
                 // eggfarm becomes eggfarm-stage. Any other value throws.
                 switch(Environment){
                     case Environment.Production:
                            return "";
                    case Environment.Staging:
                            return "-stage";
                    default:
                            throw new ArgumentException(Environment.ToString());
                }
            }
        }

        private static string UrlPrefix
        {
            get
            {
               switch(Environment){
                    case Environment.Production:
                        return "";
                    case Environment.Staging:
                        return "";
                    default:
                        throw new ArgumentException(Environment.ToString());
                }
            }
        }

        public static Uri YolkBaseAddress = new Uri($"https://{UrlPrefix}eggyolk{UrlInfix}.pelretec.com/");
        public static Uri FarmBaseAddress = new Uri($"https://{UrlPrefix}eggfarm{UrlInfix}.pelretec.com/");
        public static Uri TransportBaseAddress = new Uri($"https://{UrlPrefix}eggtransport{UrlInfix}.pelretec.com/");

        /// <summary>
        /// Each call builds a new client and a new handler; nothing is cached or shared between
        /// calls.
        /// </summary>
        private static HttpClientWithState GetClientWithBaseAddress(BaseDeviceState deviceState, Uri baseAddress)
        {
            var client = new HttpClientWithState(deviceState, new HttpClientHandler(), baseAddress);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Add("X-Egg-ClientApp", ClientApp.FarmerApp.ToString());
            client.Timeout = new TimeSpan(0, 0, 0, 30);
            return client;
        }

        public static HttpClientWithState GetFarmClient(this BaseDeviceState deviceState) =>
            GetClientWithBaseAddress(deviceState, FarmBaseAddress);

        public static HttpClientWithState GetTransportClient(this BaseDeviceState deviceState) =>
            GetClientWithBaseAddress(deviceState, TransportBaseAddress);

        public static HttpClientWithState GetYolkClient(this BaseDeviceState deviceState) =>
            GetClientWithBaseAddress(deviceState, YolkBaseAddress);
    }
}
