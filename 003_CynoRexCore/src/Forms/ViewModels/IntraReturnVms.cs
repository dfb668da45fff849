/*
 * Backs the intra-return flow for one shipment tag at a warehouse. The DTO handed in is shown at
 * once. Each refresh replaces it with the server's prepared return, or keeps it when the server
 * gives none, and Show rebuilds the product list and total from whichever DTO is current. Tapping
 * a product fetches its things and opens the report page; the perform command completes the return
 * and leaves the page. A second small view model formats the title and holds the unknown items for
 * their own page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using CynoRex.Core.Pages.Content;
using Egg.Shared.Domain;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The items of an intra-dispatch shipment going back to the warehouse they came from: the
    /// user acts on them product by product, then performs the return.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class IntraReturnVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        /// <summary>
        /// Set once the unknown-items page has been opened, so later appearances of this page,
        /// including coming back from that page, do not open it again.
        /// </summary>
        private bool _unknownItemsShown;

        public IntraReturnVm(IntraReturnDto intraReturnDto, WarehouseDtoForWhOps warehouse)
        {
            _warehouse = warehouse;
            IntraReturnDto = intraReturnDto;
            // Runs before any fetch, so the page has rows from the DTO it was given.
            Show();
            RefreshCommand = new Command(async () => await Refresh());
            PerformIntraReturnCommand = new Command(async () => await PerformIntraReturn());
        }

        public IntraReturnDto IntraReturnDto { get; private set; }
        public bool IsLoading { get; set; }
        public int TotalQuantity { get; set; }
        public bool NoItemsToShow { get; set; }
        public ObservableCollection<ProductTaskDto> ProductTasks { get; set; }
        public ProductTaskDto SelectedItem { get; set; }
        public Command RefreshCommand { get; }
        public Command PerformIntraReturnCommand { get; }

        /// <summary>
        /// Loads the return again; the first time, items the system does not know are shown on
        /// a page of their own.
        /// </summary>
        public async void OnAppearing()
        {
            await Refresh();
            // Checked after the refresh, so the unknown items come from the freshly prepared
            // return.
            if (_unknownItemsShown || IntraReturnDto.UnknownItems.Length == 0)
                return;
            _unknownItemsShown = true;
            await App.Current.NavigateTo(new IntraReturnUnknownItemsPage(_warehouse, IntraReturnDto.ShipmentTag, IntraReturnDto.UnknownItems));
        }

        private async Task Refresh()
        {
            IsLoading = true;
            // A null reply keeps the last DTO instead of clearing the list.
            IntraReturnDto = await FarmRequests.PrepareIntraReturn(IntraReturnDto.ShipmentTag, _warehouse) ?? IntraReturnDto;
            Show();
            IsLoading = false;
        }

        private void Show()
        {
            ProductTasks = new ObservableCollection<ProductTaskDto>(IntraReturnDto.AvailableItemsForIntraReturn);
            // The sum of item quantities; for example, two products with 3 and 5 give 8.
            TotalQuantity = ProductTasks.Sum(p => p.Quantity);
            NoItemsToShow = ProductTasks.Count == 0;
        }

        private async Task PerformIntraReturn()
        {
            // A null result returns here and leaves the page open for another try. Otherwise a
            // one-second toast shows and the page is popped.
            if (await FarmRequests.PerformIntraReturn(IntraReturnDto.ShipmentTag, _warehouse) == null)
                return;
            UserDialogs.Instance.Toast("Intra Return Performed", TimeSpan.FromSeconds(1));
            await App.Current.PopPage();
        }

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            var item = SelectedItem;
            if (item == null)
                return;
            SelectedItem = null;
            // Fetched by shipment tag, warehouse and variant, so the report page gets only this
            // product's things.
            var things = await FarmRequests.GetThingsForIntraReturn(IntraReturnDto.ShipmentTag, _warehouse.Id, item.ProductVariant.ProductVariantId);
            if (things != null)
                await App.Current.NavigateTo(new ReportThingsForIntraReturnActionPage(IntraReturnDto, things, things.Things.Count));
        }
    }

    /// <summary>
    /// What an intra-return shipment holds that the system does not know, slot by slot.
    /// </summary>
    public class IntraReturnUnknownItemsVm
    {
        public IntraReturnUnknownItemsVm(WarehouseDtoForWhOps warehouse, string shipmentTag, SkuSlotDtoForWhOps[] items)
        {
            // For example, tag "T1" at a warehouse named "Main" gives "Unknown Items: T1 (Main)".
            Title = $"Unknown Items: {shipmentTag} ({warehouse.Name})";
            Items = items;
        }

        public string Title { get; }
        public SkuSlotDtoForWhOps[] Items { get; }
    }
}
