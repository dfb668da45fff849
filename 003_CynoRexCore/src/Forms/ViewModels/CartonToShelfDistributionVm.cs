/*
 * Loads, under a server lock, one product's cartons for shelving and turns the server's shelving
 * options into a list of shelves, each with the number of cartons it takes. Reset must run before
 * a shelf is chosen, because selection reuses the cartons that Reset stores, and the refresh
 * command runs it again. A missing or empty result closes the page.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The shelves a product's cartons can go to, and how many cartons each takes; a shelf opens
    /// the carton report with that shelf as its argument.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class CartonToShelfDistributionVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly ProductTaskDto _itemToOperateOn;
        /// <summary>
        /// Set by Reset and passed on to the carton report when a shelf is picked.
        /// </summary>
        private HomogeneousCartonsDto _cartons;

        public CartonToShelfDistributionVm(WarehouseDtoForWhOps warehouse, ProductTaskDto itemToOperateOn)
        {
            _warehouse = warehouse;
            _itemToOperateOn = itemToOperateOn;
            RefreshCommand = new Command(async () =>
            {
                await Reset();
                // Cleared after Reset so that the pull-to-refresh spinner stops.
                IsRefreshing = false;
            });
        }

        public bool IsLoading { get; set; }
        public bool IsRefreshing { get; set; }
        public Command RefreshCommand { get; }
        public ObservableCollection<ShelfDisplay> CartonsWithShelvesAndQuantities { get; set; } = new();
        public ShelfDisplay SelectedItem { get; set; }

        public async Task Reset()
        {
            IsLoading = true;
            _cartons = await FarmRequests.LockAndGetCartonsForProductAtWarehouse(WarehouseOpsType.CartonShelving, _warehouse.Id,
                _itemToOperateOn.ProductVariant.ProductVariantId, _itemToOperateOn.ContextualLocation);
            // With no cartons to shelve there is nothing to show, so the page closes and no lock
            // is recorded.
            if (_cartons == null || _cartons.Cartons.Count == 0)
            {
                IsLoading = false;
                await App.Current.PopPage();
                return;
            }
            (App.Current.LockedProductVariantId, App.Current.LockedThingsState) = (_itemToOperateOn.ProductVariant.ProductVariantId, _itemToOperateOn.ThingState);
            // Each option is pipe-separated text in the form location|room|floor|zone|quantity:
            // "A-12|2|1|Dry|4" gives shelf A-12, room 2, floor 1, zone Dry and 4 cartons. Each
            // option needs at least five parts, with a whole number last. When there are no
            // ShelvedByStaff options, the list is empty.
            CartonsWithShelvesAndQuantities = new ObservableCollection<ShelfDisplay>(
                (_cartons.ActionArgOptions.GetOrDefault(ThingAction.ShelvedByStaff) ?? Enumerable.Empty<string>())
                .Select(option => option.Split('|'))
                .Select(s => new ShelfDisplay
                {
                    ProductVariant = _cartons.ProductVariant,
                    Location = s[0], Room = s[1], Floor = s[2], ShelfZone = s[3],
                    Quantity = int.Parse(s[4]),
                    CartonSize = _cartons.CartonSize
                }));
            IsLoading = false;
        }

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            var shelf = SelectedItem;
            if (shelf == null)
                return;
            SelectedItem = null;
            // The report gets the shelf's carton count and an argument source that yields that
            // shelf's location for any input.
            await App.Current.NavigateTo(new ReportCartonsActionPage(_warehouse, _cartons, shelf.Quantity,
                _ => Task.FromResult(new object[] { shelf.Location })));
        }
    }
}
