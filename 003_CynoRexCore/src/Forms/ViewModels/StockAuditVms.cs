/*
 * Drives the stock audit screens. StockAuditVm searches the current warehouse's stock, and a
 * picked result opens StockItemOpsPage for that row. StockAuditThingsActionVm reports one audit
 * action on a count taken from a thing or carton picker. It sends that count to ReportStockAction.
 * The row the server returns replaces the one held here and the one on the topmost
 * StockItemOpsPage, and then the action page is popped. The found commands instead pop the action
 * page and push a new one for ThingAction.FoundSomeShit, counted in cartons or in things.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages.Content;
using Egg.Forms.Shared.Extensions;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Inventory;
using Egg.Wire.ErrorCode;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// Searches the current warehouse's stock by product; a result opens its audit actions.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class StockAuditVm : BaseVm
    {
        public StockAuditVm()
        {
            SearchCommand = new Command(async () => await Search());
        }

        public string SearchQuery { get; set; }
        public bool IsSearching { get; set; }
        public Command SearchCommand { get; }
        public ObservableCollection<StockDto> SearchResults { get; set; } = new();
        public StockDto SelectedAuditItem { get; set; }

        private async Task Search()
        {
            // A blank or whitespace query sends no request and leaves the earlier results in
            // place.
            if (string.IsNullOrWhiteSpace(SearchQuery))
                return;
            IsSearching = true;
            // A new collection replaces the old one rather than being refilled, so the binding
            // sees one property change; a null reply becomes an empty list, so SearchResults is
            // not set to null here.
            SearchResults = new ObservableCollection<StockDto>(
                await FarmRequests.SearchStock(App.Current.State.Warehouse.Id, SearchQuery.Trim()) ?? new StockDto[0]);
            IsSearching = false;
        }

        /// <summary>
        /// Fody's PropertyChanged weaving calls this after SelectedAuditItem is set, matched by its
        /// On&lt;Property&gt;Changed name; the attribute keeps it from being reported as unused.
        /// </summary>
        [UsedImplicitly]
        private async void OnSelectedAuditItemChanged()
        {
            var item = SelectedAuditItem;
            if (item == null)
                return;
            // Clearing the selection lets the same row be tapped again; the nested call this set
            // causes returns at the null check above.
            SelectedAuditItem = null;
            await App.Current.NavigateTo(new StockItemOpsPage(new StockItemOpsVm(App.Current.State.Warehouse, item)));
        }
    }

    /// <summary>
    /// Reports an audit action (missing, damaged, expired, found, recall, vendor replacement) on
    /// a number of a stock row's things or cartons.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class StockAuditThingsActionVm : BaseVm
    {
        /// <summary>
        /// Upper bound of both pickers for the found action, which has no existing quantity to
        /// limit it.
        /// </summary>
        private const int MaxFoundCount = 100;

        private readonly WarehouseDtoForWhOps _warehouse;
        private readonly Action _setupPickers;
        private readonly bool _isNewCartonFound;

        /// <summary>
        /// The two flags decide which chooser the page shows, and setupPickers is kept so the page
        /// can rebuild its pickers after a report.
        /// </summary>
        public StockAuditThingsActionVm(WarehouseDtoForWhOps warehouse, StockDto selectedAuditItem, ThingAction actionToPerform,
            Action setupPickers, bool shouldShowThingOrCartonChooser, bool isNewCartonFound)
        {
            _warehouse = warehouse;
            _setupPickers = setupPickers;
            _isNewCartonFound = isNewCartonFound;
            SelectedAuditItem = selectedAuditItem;
            ActionToPerform = actionToPerform;
            ShouldShowThingOrCartonChooser = shouldShowThingOrCartonChooser;
            ReportAction = new Command(async () => await Report());
            FoundCartonAction = new Command(async () => await ReopenForFound(true));
            FoundThingAction = new Command(async () => await ReopenForFound(false));
        }

        public StockDto SelectedAuditItem { get; private set; }
        public ThingAction ActionToPerform { get; }
        public bool ShouldShowThingOrCartonChooser { get; }
        /// <summary>
        /// Exactly one of the chooser, the thing picker and the carton picker is shown: the chooser
        /// wins, otherwise _isNewCartonFound picks cartons over things.
        /// </summary>
        public bool ShouldShowThingPicker => !ShouldShowThingOrCartonChooser && !_isNewCartonFound;
        public bool ShouldShowCartonPicker => !ShouldShowThingOrCartonChooser && _isNewCartonFound;
        public bool IsMarkForRecallPage => ActionToPerform == ThingAction.MarkedForRecallByStaff;
        public bool IsSentToVendorReplacementPage => ActionToPerform == ThingAction.SentToVendorReplacementZoneByStaff;
        public int SelectedPickerIndex { get; set; }
        public int SelectedCartonPickerIndex { get; set; }
        public Command ReportAction { get; }
        public Command FoundCartonAction { get; }
        public Command FoundThingAction { get; }

        /// <summary>Found things are new, so any count up to a limit; otherwise the things there.</summary>
        public int MaxQuantityToPerformActionOn =>
            ActionToPerform == ThingAction.FoundSomeShit ? MaxFoundCount : SelectedAuditItem.QuantityAvailable;

        /// <summary>
        /// Cartons are limited by NumberOfCartons, just as things are limited by QuantityAvailable.
        /// </summary>
        public int MaxCartonQuantityToPerformActionOn =>
            ActionToPerform == ThingAction.FoundSomeShit ? MaxFoundCount : SelectedAuditItem.NumberOfCartons;

        private async Task Report()
        {
            var inCartons = ShouldShowCartonPicker;
            // Picker indices start at 0 for a count of 1, so index 4 reports 5. An index of -1, as
            // a Picker has with nothing selected, gives 0 and is refused below. So is a count
            // above the limit, e.g. 6 when QuantityAvailable is 5.
            var count = (inCartons ? SelectedCartonPickerIndex : SelectedPickerIndex) + 1;
            if (count < 1 || count > (inCartons ? MaxCartonQuantityToPerformActionOn : MaxQuantityToPerformActionOn))
            {
                await UserDialogs.Instance.AlertAsync("Nothing to report.", "Invalid Number");
                return;
            }
            StockDto updated;
            try
            {
                updated = await FarmRequests.ReportStockAction(_warehouse.Id, SelectedAuditItem, ActionToPerform, count, inCartons);
            }
            catch (ErrorCodeException ece)
            {
                // A server error code is shown as an alert, and the page stays open for another
                // try.
                await UserDialogs.Instance.AlertAsync(ece.Message.ExtractErrorMessage(), "Error");
                return;
            }
            if (updated == null)
                return;
            SelectedAuditItem = updated;
            // The limits now follow the updated row, so the pickers are rebuilt through the action
            // the page supplied.
            _setupPickers();
            // The Audit Item page beneath shows the item as it is now.
            var itemPage = ((NavigationPage) App.Current.MainPage).Navigation.NavigationStack.OfType<StockItemOpsPage>().LastOrDefault();
            // MainPage must be a NavigationPage or the cast throws; only the topmost
            // StockItemOpsPage in its stack is updated.
            if (itemPage != null)
                itemPage.Vm.SelectedAuditItem = updated;
            UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
            await App.Current.PopPage();
        }

        private async Task ReopenForFound(bool newCartons)
        {
            // The current action page goes first, so the found page takes its place instead of
            // stacking on it; it gets the current SelectedAuditItem, which may already be an
            // updated row.
            await App.Current.PopPage();
            await App.Current.NavigateTo(new StockAuditThingsActionPage(_warehouse, SelectedAuditItem, ThingAction.FoundSomeShit,
                isNewCartonFound: newCartons));
        }
    }
}
