namespace CynoRex.Core.Forms.DataModels
{
    /// <summary>
    /// The logged-in employee's picked count and the targets and incentives it is measured
    /// against, as DeviceState keeps them.
    /// </summary>
    public class EmployeePerformanceTrackingDto
    {
        public int PickedThingsCount { get; set; }
        public int PickedThingsCountBaseTarget { get; set; }
        public int PickedThingsCountTargetIncrement { get; set; }
        public decimal PickedThingsCountBaseIncentive { get; set; }
        public decimal PickedThingsCountNextIncentive { get; set; }
    }
}
