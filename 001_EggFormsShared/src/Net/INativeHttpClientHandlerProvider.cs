using System.Net.Http;

namespace Egg.Forms.Shared.Net
{
    /// <summary>
    /// Used to get an android / ios specific http client handler
    /// </summary>
    public interface INativeHttpClientHandlerProvider
    {
        /// <summary>
        /// Each platform supplies its own handler; this shared code only asks for one.
        /// </summary>
        HttpClientHandler Get();
    }
}
