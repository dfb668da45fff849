// Stand-in for the App Center SDK (Microsoft.AppCenter, .Crashes, .Analytics): a telemetry
// service, so nothing is sent anywhere; each call writes one trace line.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            Trace.WriteLine($"AppCenter.Start: {services.Length} services (nothing is sent)");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Trace.WriteLine($"Crashes.TrackError: {exception.GetType().Name}: {exception.Message}");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Trace.WriteLine($"Analytics.TrackEvent: {name}");
    }
}
