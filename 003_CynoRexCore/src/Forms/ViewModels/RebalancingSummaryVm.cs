/*
 * Loads how many rebalancing tasks each store location of one warehouse has and opens
 * RebalancingPage for the location picked. Reset shows a blocking loading dialog around the
 * request, fills TasksSummary, and sets IsSummaryEmpty when all counts add up to zero. The weaver
 * calls OnSelectedItemChanged when a row is picked, and it navigates with that row's
 * StoreLocationType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.ViewModels;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using CynoRex.Core.Requests;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    [AddINotifyPropertyChangedInterface]
    public class RebalancingSummaryVm : BaseVm
    {
        private readonly FarmRequests _farmRequests;
        private readonly WarehouseDtoForWhOps _warehouse;

        public ObservableCollection<StoreLocationAndTasksCount> TasksSummary { get; set; }

        public StoreLocationAndTasksCount SelectedItem { get; set; }

        public bool IsSummaryEmpty { get; private set; }

        public bool IsLoading { get; set; }

        public RebalancingSummaryVm(WarehouseDtoForWhOps warehouse)
        {
            _warehouse = warehouse;
            // Starts true, so the empty state shows until Reset finds tasks.
            IsSummaryEmpty = true;
            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
        }

        public async Task Reset()
        {
            UserDialogs.Instance.ShowLoading("Loading products...");

            IsLoading = true;
            IEnumerable<StoreLocationAndTasksCount> productSummary = await _farmRequests.GetRebalancingTasksStoreLocationAndItemCount(_warehouse);
            // A request that gave nothing shows as an empty summary.
            TasksSummary = new ObservableCollection<StoreLocationAndTasksCount>(productSummary ?? Enumerable.Empty<StoreLocationAndTasksCount>());
            IsLoading = false;

            // Counts 0 and 0 sum to 0, giving true; an empty collection also sums to 0 and gives
            // true.
            IsSummaryEmpty = TasksSummary?.Sum(i => i.TotalTaskCount) == 0;

            UserDialogs.Instance.HideLoading();
        }

        [UsedImplicitly]
        public async void OnSelectedItemChanged()
        {
            // Copied first because SelectedItem is cleared before navigation.
            var item = SelectedItem;
            if (item == null)
                return;
            // Cleared first, so the page's ItemSelected handler calling again opens nothing more.
            SelectedItem = null;

            await App.Current.NavigateTo(new RebalancingPage(_warehouse, item.StoreLocationType));
        }
    }
}
