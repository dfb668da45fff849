using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CynoRex.Core.Pages;
using Egg.Forms.Shared.DataModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The rebalancing tasks of one store location: shelves holding more of a product than they
    /// should. A task opens the product's shelves to move the excess.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class RebalancingVm : PagedListVm<ProductTaskDto>
    {
        private List<ProductTaskDto> _allTasks = new();

        public RebalancingVm(WarehouseDtoForWhOps warehouse, StoreLocationType storeLocationType)
        {
            Warehouse = warehouse;
            StoreLocationType = storeLocationType;
        }

        public WarehouseDtoForWhOps Warehouse { get; }
        public StoreLocationType StoreLocationType { get; }
        public ObservableCollection<ProductTaskDto> AllTasks { get; set; } = new();
        public ProductTaskDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<ProductTaskDto>> Load()
        {
            _allTasks = (await FarmRequests.GetRebalancingTasks(Warehouse, StoreLocationType))?.ToList() ?? new List<ProductTaskDto>();
            return _allTasks;
        }

        protected override string SearchableText(ProductTaskDto item) =>
            $"{item.ProductVariant.Name} {item.ProductVariant.ProductVariantId} {item.ContextualLocation}";

        protected override void ShowPage(List<ProductTaskDto> items) => AllTasks = new ObservableCollection<ProductTaskDto>(items);

        /// <summary>
        /// Opens the selected task's shelves; the selection is taken once, so a second call for
        /// the same tap finds none.
        /// </summary>
        public async void OnSelectedItemChanged()
        {
            var item = SelectedItem;
            if (item == null)
                return;
            SelectedItem = null;
            await App.Current.NavigateTo(new ProductToShelfDistributionPage(new ProductToShelfDistributionVm(Warehouse,
                WarehouseOpsType.Rebalancing, item,
                _allTasks.Where(t => t.ProductVariant.ProductVariantId == item.ProductVariant.ProductVariantId).ToList())));
        }
    }
}
