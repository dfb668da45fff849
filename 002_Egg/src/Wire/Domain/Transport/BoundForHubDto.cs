namespace Egg.Wire.Domain.Transport
{
    /// <summary>
    /// A package on its way to a hub.
    /// </summary>
    public class BoundForHubDto
    {
        public string TrackingRef { get; set; }
        public string DestinationHub { get; set; }
    }
}
