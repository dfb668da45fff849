using CynoRex.Core.Requests;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// What the app's view models share: the farm requests through the app's current client.
    /// </summary>
    public abstract class BaseVm
    {
        protected static FarmRequests FarmRequests => new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
    }
}
