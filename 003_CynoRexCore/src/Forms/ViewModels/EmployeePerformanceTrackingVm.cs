using System.Threading.Tasks;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The performance strip: the user's picked count, the next target and the incentives earned,
    /// as the server last reported them.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class EmployeePerformanceTrackingVm : BaseVm
    {
        public EmployeePerformanceTrackingVm()
        {
            CopyFromState();
        }

        public bool ShowEmployeePerformance { get; set; }
        public int PickedThingsCount { get; set; }
        public int PickedThingsCountCurrentTarget { get; set; }
        public decimal PickedThingsCountTotalIncentivesEarned { get; set; }

        /// <summary>
        /// Fetches the figures again and shows them.
        /// </summary>
        public async Task GetPickedThingsCountData()
        {
            App.Current.SetEmployeePerformanceTrackingData(await FarmRequests.GetEmployeePerformanceTrackingData());
            CopyFromState();
        }

        private void CopyFromState()
        {
            var state = App.Current.State;
            ShowEmployeePerformance = state.PickedThingsCountBaseTarget > 0;
            PickedThingsCount = state.PickedThingsCount;
            PickedThingsCountCurrentTarget = state.PickedThingsCountCurrentTarget;
            PickedThingsCountTotalIncentivesEarned = state.PickedThingsTotalIncentivesEarned;
        }
    }
}
