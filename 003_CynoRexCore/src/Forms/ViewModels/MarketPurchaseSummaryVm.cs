/*
 * Holds the market purchase categories and their product counts for one warehouse, fetched again
 * each time Reset is called.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CynoRex.Core.Forms.DataModels;
using Egg.Shared.Domain.Fulfillment;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The market purchase categories with their product counts.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class MarketPurchaseSummaryVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;

        public MarketPurchaseSummaryVm(WarehouseDtoForWhOps warehouse)
        {
            _warehouse = warehouse;
        }

        public ObservableCollection<MarketPurchaseCategoryDto> CategoriesAndProductCounts { get; set; } = new();
        public MarketPurchaseCategoryDto SelectedItem { get; set; }

        public async Task Reset()
        {
            // A null reply becomes an empty collection. A new collection is assigned on each call,
            // so the binding is told of the change.
            CategoriesAndProductCounts = new ObservableCollection<MarketPurchaseCategoryDto>(
                await FarmRequests.GetMarketPurchaseSummary(_warehouse) ?? new MarketPurchaseCategoryDto[0]);
        }
    }
}
