/*
 * View models for auditing customer complaints at a warehouse, in three steps: the list of
 * complained-about products, the shelves that hold one product, and the form that logs the
 * quantity found on one shelf. Each step opens the next through the app's navigation stack and
 * passes on the warehouse, the complaint and then the shelf. The list reads the warehouse from the
 * app's state, while the later steps keep the warehouse they were given. When completing or
 * logging returns null, the user stays on the same page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages.Content;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Domain.Complaints;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Complaint;
using Egg.Wire.Domain.Inventory;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// Products customers complained about at the current warehouse, grouped by complaint type.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ComplaintAuditVm : BaseVm
    {
        public ComplaintAuditVm()
        {
            RefreshCommand = new Command(async () =>
            {
                await Refresh();
                // Cleared after Refresh so that the pull-to-refresh spinner stops.
                IsRefreshing = false;
            });
        }

        public ObservableCollection<ObservableGrouping<string, ComplaintAuditProductDto>> ComplaintAuditProducts { get; set; } = new();
        public ComplaintAuditProductDto SelectedComplaintAuditProduct { get; set; }
        public bool NoAuditsToShow { get; set; }
        public bool IsRefreshing { get; set; }
        public Command RefreshCommand { get; }

        public async Task Refresh()
        {
            // A null response is treated as no complaints. Groups are keyed by the complaint
            // type's spaced name, so ItemMissing goes under "Item Missing".
            ComplaintAuditProducts = (await FarmRequests.GetComplaintAuditProducts(App.Current.State.Warehouse.Id) ?? new ComplaintAuditProductDto[0])
                .ObservableCollectionFromGroupBy(c => c.ComplaintType.ToString().ToSpaceDelimitedString());
            // Counts groups, not products, but any product makes at least one group.
            NoAuditsToShow = ComplaintAuditProducts.Count == 0;
        }

        /// <summary>
        /// Replaces the collection instead of emptying it, so the binding sees a single property
        /// change.
        /// </summary>
        public void Clear() => ComplaintAuditProducts = new ObservableCollection<ObservableGrouping<string, ComplaintAuditProductDto>>();

        [UsedImplicitly]
        private async void OnSelectedComplaintAuditProductChanged()
        {
            var complaint = SelectedComplaintAuditProduct;
            if (complaint == null)
                return;
            // Clearing the selection lets the same product be tapped again; the handler then
            // re-enters and stops at the null check.
            SelectedComplaintAuditProduct = null;
            await App.Current.NavigateTo(new ComplaintAuditProductPage(App.Current.State.Warehouse, complaint));
        }
    }

    /// <summary>
    /// The shelves holding a complained-about product, still to be checked; the product's audit
    /// completes when none are left.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ComplaintAuditProductVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;

        /// <summary>
        /// The complaint stays fixed for the life of the page, and its shelves load only when
        /// Refresh is called.
        /// </summary>
        public ComplaintAuditProductVm(WarehouseDtoForWhOps warehouse, ComplaintAuditProductDto complaint)
        {
            _warehouse = warehouse;
            SelectedComplaintAuditProduct = complaint;
            CompleteProductAuditCommand = new Command(async () =>
            {
                // A null result leaves the page open and shows no toast.
                if (await FarmRequests.CompleteComplaintAudit(_warehouse.Id, SelectedComplaintAuditProduct.ComplaintId) == null)
                    return;
                UserDialogs.Instance.Toast("Product Audit Completed", TimeSpan.FromSeconds(1));
                await App.Current.PopPage();
            });
        }

        public ComplaintAuditProductDto SelectedComplaintAuditProduct { get; }
        public ObservableCollection<ShelfDisplay> ProductWithShelvesAndQuantities { get; set; } = new();
        public ShelfDisplay SelectedItem { get; set; }
        public bool NoShelfFoundToAudit { get; set; }
        public bool IsScannedCodeUnmatchedWithShelf { get; set; }
        public Command CompleteProductAuditCommand { get; }

        public async Task Refresh()
        {
            // Each stock row becomes a shelf that uses its shelf name as the location, with zone
            // and carton size left unset. A null response gives no shelves.
            ProductWithShelvesAndQuantities = new ObservableCollection<ShelfDisplay>(
                (await FarmRequests.GetComplaintAuditShelves(_warehouse.Id, SelectedComplaintAuditProduct.ComplaintId) ?? new StockDto[0])
                .Select(s => new ShelfDisplay
                {
                    ProductVariant = s.ProductVariant, Location = s.ShelfName, Room = s.Room, Floor = s.Floor, Quantity = s.Quantity
                }));
            NoShelfFoundToAudit = ProductWithShelvesAndQuantities.Count == 0;
        }

        public void Clear() => ProductWithShelvesAndQuantities = new ObservableCollection<ShelfDisplay>();

        [UsedImplicitly]
        private async void OnSelectedItemChanged()
        {
            var shelf = SelectedItem;
            if (shelf == null)
                return;
            // Cleared so that the same shelf can be chosen again.
            SelectedItem = null;
            await App.Current.NavigateTo(new ComplaintAuditProductActionPage(_warehouse, SelectedComplaintAuditProduct, shelf));
        }
    }

    /// <summary>
    /// Logs what the user found on one shelf for a complaint: the quantity missing, damaged,
    /// expired and so on, as the complaint's type asks.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ComplaintAuditProductActionVm : BaseVm
    {
        private readonly WarehouseDtoForWhOps _warehouse;

        public ComplaintAuditProductActionVm(WarehouseDtoForWhOps warehouse, ComplaintAuditProductDto complaint, ShelfDisplay shelf)
        {
            _warehouse = warehouse;
            ComplaintAuditProduct = complaint;
            SelectedShelf = shelf;
            // Log validates the input before sending, so the command does no checks of its own.
            LogCommand = new Command(async () => await Log());
        }

        public ComplaintAuditProductDto ComplaintAuditProduct { get; }
        public ShelfDisplay SelectedShelf { get; }
        public string LoggedQuantity { get; set; }
        public Command LogCommand { get; }

        private ComplaintType Type => ComplaintAuditProduct.ComplaintType;
        public bool IsItemMissingComplaint => Type == ComplaintType.ItemMissing;
        public bool IsMrpIssueComplaint => Type == ComplaintType.MrpIssue;
        /// <summary>
        /// Four complaint types share the damaged-quantity form.
        /// </summary>
        public bool IsItemDamagedOrItemReturnOrBadQualityComplaint =>
            Type is ComplaintType.ItemDamaged or ComplaintType.ItemReturn or ComplaintType.BadQuality or ComplaintType.ProductBadQuality;
        public bool IsItemExpiredComplaint => Type == ComplaintType.ItemExpired;
        public bool IsItemShortDatedComplaint => Type == ComplaintType.ShortDatedProduct;

        /// <summary>
        /// Any complaint type without its own flag gets "Log Quantity".
        /// </summary>
        public string LogCommandText =>
            IsItemMissingComplaint ? "Log Observed Quantity"
            : IsMrpIssueComplaint ? "Log MRP Issue Quantity"
            : IsItemDamagedOrItemReturnOrBadQualityComplaint ? "Log Damaged Quantity"
            : IsItemExpiredComplaint ? "Log Expired Quantity"
            : IsItemShortDatedComplaint ? "Log Short Dated Quantity"
            : "Log Quantity";

        private async Task Log()
        {
            // The quantity must be a whole number from 0 to the shelf's quantity. With 5 on the
            // shelf, "0" and "5" pass, while "6", "-1" and "abc" show the alert and send nothing.
            if (!int.TryParse(LoggedQuantity, out var quantity) || quantity < 0 || quantity > SelectedShelf.Quantity)
            {
                await UserDialogs.Instance.AlertAsync($"Enter a number between 0 and {SelectedShelf.Quantity}.", "Invalid Number Entered");
                return;
            }
            // The shelf is identified to the server by its location text, and a null result keeps
            // the form open.
            if (await FarmRequests.LogComplaintAuditQuantity(_warehouse.Id, ComplaintAuditProduct.ComplaintId, SelectedShelf.Location, quantity) == null)
                return;
            UserDialogs.Instance.Toast("Logged", TimeSpan.FromSeconds(1));
            // Goes back to the shelf list only after a quantity has been logged.
            await App.Current.PopPage();
        }
    }
}
