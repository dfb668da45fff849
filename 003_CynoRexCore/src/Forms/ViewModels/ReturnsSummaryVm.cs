/*
 * Fetches a warehouse's return categories with their shipment counts through FarmRequests and
 * exposes them, with an emptiness flag, for binding; Reset is the only place the list is filled.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CynoRex.Core.Forms.DataModels;
using Egg.Shared.Domain.Fulfillment;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The categories of returns waiting at a warehouse, with their shipment counts.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ReturnsSummaryVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;

        public ReturnsSummaryVm(WarehouseDtoForWhOps warehouse)
        {
            _warehouse = warehouse;
        }

        public ObservableCollection<ReturnCategoryDto> CategoriesAndShipmentCounts { get; set; } = new();
        public ReturnCategoryDto SelectedItem { get; set; }
        public bool IsSummaryEmpty { get; set; }

        public async Task Reset()
        {
            // A null reply becomes an empty array, so the bound list is replaced by an empty one
            // instead of failing, and the flag below then reads true.
            CategoriesAndShipmentCounts = new ObservableCollection<ReturnCategoryDto>(
                await FarmRequests.GetReturnsSummary(_warehouse) ?? new ReturnCategoryDto[0]);
            IsSummaryEmpty = CategoriesAndShipmentCounts.Count == 0;
        }
    }
}
