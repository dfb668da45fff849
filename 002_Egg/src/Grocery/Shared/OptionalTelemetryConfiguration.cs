/*
 * Holds an F# option of an Application Insights TelemetryConfiguration, set once in the
 * constructor and read-only afterwards.
 */
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.FSharp.Core;

namespace Egg.Grocery.Shared
{
    public class OptionalTelemetryConfiguration
    {
        public FSharpOption<TelemetryConfiguration> MaybeConfiguration { get; }

        public OptionalTelemetryConfiguration(FSharpOption<TelemetryConfiguration> maybeConfiguration)
        {
            MaybeConfiguration = maybeConfiguration;
        }

    }
}
