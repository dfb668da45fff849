namespace Egg.Wire.Net
{
    /// <summary>
    /// The app a request comes from, sent by name in the X-Egg-ClientApp header.
    /// </summary>
    public enum ClientApp
    {
        FarmerApp
    }
}
