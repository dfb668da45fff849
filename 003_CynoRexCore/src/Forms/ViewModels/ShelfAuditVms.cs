/*
 * Walks a shelf audit from the task list to a report. ShelfAuditVm lists audit tasks and opens a
 * task's products; ShelfAuditProductVm lists those products and completes the task.
 * ShelfAuditProductQuantityVm takes the count for one product and either reports it or hands it,
 * with the system quantity, to ShelfAuditDiscrepancyVm, which reports it with a FlaggingType
 * reason. Each selection handler captures and clears the selected item before navigating, and each
 * report or completion leaves its page only on a non-null FarmRequests reply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using Egg.Forms.Shared.Extensions;
using Egg.Grocery.Shared.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Inventory;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// The shelves to audit at a warehouse, perishable or not, grouped by why they are audited.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ShelfAuditVm : PagedListVm<ShelfAuditTaskDto>
    {
        private readonly WarehouseDtoForWhOps _warehouse;
        /// <summary>
        /// Sent with the warehouse id on every load and fixed for the life of this view model.
        /// </summary>
        private readonly ShelfAuditTaskFilterType _filter;

        public ShelfAuditVm(WarehouseDtoForWhOps warehouse, ShelfAuditTaskFilterType filter)
        {
            _warehouse = warehouse;
            _filter = filter;
        }

        public ObservableCollection<ObservableGrouping<string, ShelfAuditTaskDto>> ShelfAuditTasks { get; set; } = new();
        public ShelfAuditTaskDto SelectedShelfAuditTask { get; set; }

        public Task Refresh() => Reset();

        protected override async Task<IEnumerable<ShelfAuditTaskDto>> Load() =>
            await FarmRequests.GetShelfAuditTasks(_warehouse.Id, _filter);

        protected override string SearchableText(ShelfAuditTaskDto item) => item.ShelfName;

        /// <summary>
        /// A flagged task is keyed "Flagged " plus its FlaggingType name, so each flag reason gets
        /// its own group, while every other audit type forms one group named after its AuditType
        /// value.
        /// </summary>
        protected override void ShowPage(List<ShelfAuditTaskDto> items) =>
            ShelfAuditTasks = items.ObservableCollectionFromGroupBy(t => t.AuditType == AuditType.Flagged
                ? $"Flagged {t.FlaggingType}"
                : t.AuditType.ToString());

        [UsedImplicitly]
        private async void OnSelectedShelfAuditTaskChanged()
        {
            // Clearing the selection makes PropertyChanged.Fody call this handler again with null,
            // which returns at once; the clear also lets the same row be tapped again.
            var task = SelectedShelfAuditTask;
            if (task == null)
                return;
            SelectedShelfAuditTask = null;
            await App.Current.NavigateTo(new ShelfAuditProductPage(task));
        }
    }

    /// <summary>
    /// The products of one shelf audit task still to be counted; the task completes when none
    /// are left.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ShelfAuditProductVm : BaseVm
    {
        private readonly ShelfAuditTaskDto _task;

        public ShelfAuditProductVm(ShelfAuditTaskDto task)
        {
            _task = task;
            CompleteShelfAuditTaskCommand = new Command(async () =>
            {
                // A null reply is treated as failure: the page stays open and no toast is shown.
                if (await FarmRequests.CompleteShelfAuditTask(_task.ShelfAuditTaskId) == null)
                    return;
                UserDialogs.Instance.Toast("Audit Task Completed", TimeSpan.FromSeconds(1));
                await App.Current.PopPage();
            });
        }

        public ObservableCollection<ProductVariantDto> ShelfAuditProducts { get; set; } = new();
        public ProductVariantDto SelectedShelfAuditProduct { get; set; }
        public bool NoShelfProductFoundToAudit { get; set; }
        public Command CompleteShelfAuditTaskCommand { get; }

        public async Task Refresh()
        {
            // A null reply is shown as an empty list, which also sets the no-products flag.
            ShelfAuditProducts = new ObservableCollection<ProductVariantDto>(
                await FarmRequests.GetShelfAuditTaskProducts(_task.ShelfAuditTaskId) ?? new ProductVariantDto[0]);
            NoShelfProductFoundToAudit = ShelfAuditProducts.Count == 0;
        }

        /// <summary>
        /// Empties the list without touching NoShelfProductFoundToAudit, so the empty-state flag
        /// keeps its last value.
        /// </summary>
        public void Clear() => ShelfAuditProducts = new ObservableCollection<ProductVariantDto>();

        [UsedImplicitly]
        private async void OnSelectedShelfAuditProductChanged()
        {
            var product = SelectedShelfAuditProduct;
            if (product == null)
                return;
            SelectedShelfAuditProduct = null;
            await App.Current.NavigateTo(new ShelfAuditProductQuantityPage(_task, product));
        }
    }

    /// <summary>
    /// Takes the count the user sees of a product on the audited shelf: a count matching the
    /// system's completes the product, another opens the discrepancy page.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ShelfAuditProductQuantityVm : BaseVm
    {
        private readonly ShelfAuditTaskDto _task;
        /// <summary>
        /// Stays 0 until SetProductVariantSystemShelfQuantityForAuditTask completes, so that call
        /// must finish before Report, or every count is compared with 0.
        /// </summary>
        private int _systemQuantity;

        public ShelfAuditProductQuantityVm(ShelfAuditTaskDto task, ProductVariantDto product)
        {
            _task = task;
            SelectedProductVariantDto = product;
            ReportCommand = new Command(async () => await Report());
        }

        public ProductVariantDto SelectedProductVariantDto { get; }
        public string ObservedQuantity { get; set; }
        public Command ReportCommand { get; }

        public async Task SetProductVariantSystemShelfQuantityForAuditTask() =>
            _systemQuantity = await FarmRequests.GetSystemShelfQuantityForAuditTask(_task.ShelfAuditTaskId,
                SelectedProductVariantDto.ProductVariantId);

        private async Task Report()
        {
            // TryParse fails on null, empty or non-numeric text, and negatives are refused as
            // well: "-1" or "abc" raise the alert and nothing is sent.
            if (!int.TryParse(ObservedQuantity, out var observed) || observed < 0)
            {
                await UserDialogs.Instance.AlertAsync("Enter the quantity you see on the shelf.", "Invalid Number Entered");
                return;
            }
            // Example: observed 10 against a system 12 opens the discrepancy page carrying both
            // numbers; observed 12 against 12 falls through and is reported with a null reason.
            if (observed != _systemQuantity)
            {
                await App.Current.NavigateTo(new ShelfAuditDiscrepancyPage(_task, SelectedProductVariantDto, observed, _systemQuantity));
                return;
            }
            if (await FarmRequests.ReportShelfAuditQuantity(_task.ShelfAuditTaskId, SelectedProductVariantDto.ProductVariantId,
                    observed, null) == null)
                return;
            UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
            await App.Current.PopPage();
        }
    }

    /// <summary>
    /// A counted quantity that differs from the system's, reported with its reason.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ShelfAuditDiscrepancyVm : BaseVm
    {
        private readonly ShelfAuditTaskDto _task;

        public ShelfAuditDiscrepancyVm(ShelfAuditTaskDto task, ProductVariantDto product, int observedQuantity, int systemQuantity)
        {
            _task = task;
            SelectedProductVariantDto = product;
            ObservedQuantity = observedQuantity;
            SystemQuantity = systemQuantity;
            ReportDiscrepancyCommand = new Command(async () => await Report());
        }

        public ProductVariantDto SelectedProductVariantDto { get; }
        public int ObservedQuantity { get; }
        public int SystemQuantity { get; }
        /// <summary>
        /// One entry per FlaggingType name, so whatever the user picks parses back with Enum.Parse
        /// in Report.
        /// </summary>
        public List<string> Discrepancies { get; } = Enum.GetNames(typeof(FlaggingType)).ToList();
        public string SelectedDiscrepancy { get; set; }
        public Command ReportDiscrepancyCommand { get; }

        private async Task Report()
        {
            // No reason is preselected, so each discrepancy report needs an explicit pick.
            if (SelectedDiscrepancy == null)
            {
                await UserDialogs.Instance.AlertAsync("Pick the reason for the difference.", "No Reason Selected");
                return;
            }
            if (await FarmRequests.ReportShelfAuditQuantity(_task.ShelfAuditTaskId, SelectedProductVariantDto.ProductVariantId,
                    ObservedQuantity, (FlaggingType) Enum.Parse(typeof(FlaggingType), SelectedDiscrepancy)) == null)
                return;
            UserDialogs.Instance.Toast("Discrepancy Reported", TimeSpan.FromSeconds(1));
            // Back past the quantity page to the task's products.
            await App.Current.PopPage();
            await App.Current.PopPage();
        }
    }
}
