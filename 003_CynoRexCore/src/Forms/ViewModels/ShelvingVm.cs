/*
 * Loads product tasks for one warehouse and thing state through FarmRequests and groups them under
 * the ThingState name passed through ToSpaceDelimitedString. A tap opens the product-to-shelf
 * distribution page in ProductShelving mode. Loading, searching and showing follow the PagedListVm
 * hooks overridden here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// A zone's products waiting to be shelved (a tab of product shelving in a Pot warehouse); a
    /// row opens the product's shelves.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ShelvingVm : PagedListVm<ProductTaskDto>
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly ThingState _thingState;

        public ShelvingVm(WarehouseDtoForWhOps warehouse, ThingState thingState)
        {
            _warehouse = warehouse;
            _thingState = thingState;
        }

        public ObservableCollection<ObservableGrouping<string, ProductTaskDto>> ProductTasks { get; set; } = new();
        public ProductTaskDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<ProductTaskDto>> Load() =>
            await FarmRequests.GetProductTasks(_warehouse, _thingState, true, whOpsTypeDisplayName: "Fetching Product Shelving...");

        /// <summary>
        /// Search matches the product name or the variant id, so typing an id finds its rows.
        /// </summary>
        protected override string SearchableText(ProductTaskDto item) =>
            $"{item.ProductVariant.Name} {item.ProductVariant.ProductVariantId}";

        protected override void ShowPage(List<ProductTaskDto> items) =>
            ProductTasks = items.ObservableCollectionFromGroupBy(t => t.ThingState.ToString().ToSpaceDelimitedString());

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            // Captured and then cleared; the clear re-enters this handler through
            // PropertyChanged.Fody with null, which returns. Only the tapped task is handed on,
            // with no list of sibling tasks.
            var item = SelectedItem;
            if (item == null)
                return;
            SelectedItem = null;
            await App.Current.NavigateTo(new ProductToShelfDistributionPage(
                new ProductToShelfDistributionVm(_warehouse, WarehouseOpsType.ProductShelving, item)));
        }
    }
}
