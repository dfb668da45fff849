/*
 * Lists the products with things in one given state at a warehouse, searchable by name or variant
 * id. The page passes row selections to OnSelectedItemChanged, which locks that product's things
 * on the server, records the lock on App.Current, and opens the report page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CynoRex.Core.Pages;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// Perishable products returned in one return-zone state; a product opens its things to act
    /// on.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class PerishableReturnsVm : SearchableListVm<ProductTaskDto>
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        /// <summary>
        /// The one state listed; the same value is sent to Load and to the lock request.
        /// </summary>
        private readonly ThingState _thingState;

        public PerishableReturnsVm(WarehouseDtoForWhOps warehouse, ThingState thingState)
        {
            _warehouse = warehouse;
            _thingState = thingState;
        }

        public ObservableCollection<ProductTaskDto> FilteredProductVariants { get; set; } = new();
        public ProductTaskDto SelectedItem { get; set; }

        protected override async Task<IEnumerable<ProductTaskDto>> Load() =>
            await FarmRequests.GetProductTasks(_warehouse, _thingState, true, whOpsTypeDisplayName: "Fetching Returns...");

        protected override string SearchableText(ProductTaskDto item) =>
            $"{item.ProductVariant.Name} {item.ProductVariant.ProductVariantId}";

        /// <summary>
        /// A new collection for each page, so the bound list is refreshed through the
        /// property-changed notice.
        /// </summary>
        protected override void ShowPage(List<ProductTaskDto> items) =>
            FilteredProductVariants = new ObservableCollection<ProductTaskDto>(items);

        /// <summary>The page hands its row selections here.</summary>
        [SuppressPropertyChangedWarnings]
        public async Task OnSelectedItemChanged(SelectedItemChangedEventArgs e)
        {
            // A cleared selection or a row that is not a product task is ignored.
            if (e.SelectedItem is not ProductTaskDto item)
                return;
            // The lock currently held on App.Current is sent with the request, and the returned
            // variant and state replace it whether or not any things come back.
            HomogeneousThingsDto things;
            (things, App.Current.LockedProductVariantId, App.Current.LockedThingsState) =
                await FarmRequests.LockAndGetThingsInStateForProductAtWarehouse(_thingState, _warehouse.Id,
                    item.ProductVariant.ProductVariantId, false, false, item.ContextualLocation,
                    lockedProductVariantId: App.Current.LockedProductVariantId, lockedState: App.Current.LockedThingsState);
            // When no things come back, there is no navigation.
            if (things != null)
                await App.Current.NavigateTo(new ReportThingsActionPage(_warehouse, things, things.Things.Count));
        }
    }
}
