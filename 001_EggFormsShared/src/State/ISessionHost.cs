using Egg.Forms.Shared.Net;

namespace Egg.Forms.Shared.State
{
    /// <summary>
    /// The running app as the shared pages see it: its session state and its request runner.
    /// </summary>
    public interface ISessionHost
    {
        BaseDeviceState DeviceState { get; }
        ApiRequester ApiRequester { get; }
    }
}
