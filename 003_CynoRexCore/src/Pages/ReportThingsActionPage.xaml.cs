/*
 * Lets staff choose one of a group of things' available actions and a count, then reports that
 * action to the backend through FarmRequests. The constructor removes restricted actions and wires
 * the number filter and the report command. OnAppearing runs SetupEntryFields, which fills the
 * action picker in AvailableActions order so a picker index maps straight to an action. The
 * action-picker handler shows the receiving-warehouse or market-purchase-shelf picker and fetches
 * their lists once. The report command validates, picks the things, sends a cross-dock or
 * warehouse-ops request, then drops the reported things and closes the page once the recommended
 * count is used up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Requests;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;

namespace CynoRex.Core.Pages {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ReportThingsActionPage {
    private readonly WarehouseDtoForWhOps _warehouse;
    private readonly FarmRequests _farmRequests;
    private readonly HomogeneousThingsDto _homogeneousThings;
    /// <summary>
    /// Resolves the arguments for the chosen action; if it throws OperationCanceledException, the
    /// report stops quietly and the button is re-enabled.
    /// </summary>
    private readonly Func<ThingAction, Task<object[]>> _argsResolver;
    private readonly object _reportLock = new object();
    /// <summary>
    /// Lowered by each successful report; once it reaches zero or less, the page closes.
    /// </summary>
    private int _recommendedNumOfThings;
    /// <summary>
    /// When set, things are chosen by the ids listed in the ShelvedByStaff option that matches the
    /// first resolved argument, not simply taken from the front of the list.
    /// </summary>
    private readonly bool _takeThingsById;
    private IList<WarehouseDtoForWhOps> _nonPerishableSourcingWarehouses;
    private IList<MarketPurchaseShelfDto> _marketPurchaseShelves;
    private bool _isSelectedActionCrossDockedByStaff;
    private bool _doesSelectedActionRequireMarketPurchaseShelf;
    /// <summary>
    /// Static, so every instance of this page shares it. Item2 is an expiry in UTC ticks.
    /// </summary>
    private static (string, long)? LastUsedShelfNameAndValidity = null; // make entry beyond a single visit to the page

    public ReportThingsActionPage(WarehouseDtoForWhOps warehouse,
                                  HomogeneousThingsDto homogeneousThings,
                                  int recommendedNumOfThings,
                                  Func<ThingAction, Task<object[]>> argsResolver = null,
                                  bool takeThingsById = false,
                                  List<ThingAction> restrictedActions = null) {
      InitializeComponent();
      _warehouse = warehouse;
      _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
      // Removes from the DTO's own AvailableActions list, so the caller's object loses these
      // actions too.
      if (restrictedActions != null && restrictedActions.Count > 0 && homogeneousThings.AvailableActions != null) {
        foreach (var restrictedAction in restrictedActions) {
          homogeneousThings.AvailableActions.Remove(restrictedAction);
        }
      }
      _homogeneousThings = homogeneousThings;
      _recommendedNumOfThings = recommendedNumOfThings;
      _argsResolver = argsResolver ?? (_ => Task.FromResult(new object[0])); // not every action needs args such as ShelvedByStaff (reprint mode), StorageReceive
      _takeThingsById = takeThingsById;

      // Keeps the entry to integer text; see NumberEntryTextChanged.
      NumberEntry.TextChanged += NumberEntryTextChanged;
      if (_homogeneousThings.InfoDictionary != null) {
        InfoList.ItemsSource = _homogeneousThings.InfoDictionary;
      }
      // Clears the selection straight away so tapped info rows do not stay highlighted.
      InfoList.ItemSelected += (sender, evtArgs) => {
        ((ListView)sender).SelectedItem = null;
      };
      ReportButton.Command = new Command(async () => {
        // The lock covers only disabling the button. Every early return below turns it back on.
        lock (_reportLock) {
          ReportButton.IsEnabled = false;
        }
        if (!App.Current.State.CanWriteData) {
          await UserDialogs.Instance.AlertAsync("You don't have write access.", "Error");
          ReportButton.IsEnabled = true;
          return;
        }
        // Text that fails to parse leaves 0, so it fails the range check below like an empty
        // entry.
        int.TryParse(NumberEntry.Text, out var numOfThings);
        // With 5 things, entering 7 or 0 shows the alert and sends nothing.
        if (!(1 <= numOfThings && numOfThings <= _homogeneousThings.Things.Count)) {
          await UserDialogs.Instance.AlertAsync($"Enter a number between 1 and {_homogeneousThings.Things.Count}.", "Invalid Number Entered");
          ReportButton.IsEnabled = true;
          return;
        }
        if (DoesSelectedActionRequireMarketPurchaseShelf && SelectedMarketPurchaseShelfId == null) {
          await UserDialogs.Instance.AlertAsync("You must pick a market purchase shelf", "No Shelf Selected");
          ReportButton.IsEnabled = true;
          return;
        }
        if (IsSelectedActionCrossDockedByStaff && SelectedWarehouseId == null) {
          await UserDialogs.Instance.AlertAsync("You must pick a receiving warehouse", "No Warehouse Selected");
          ReportButton.IsEnabled = true;
          return;
        }
        object[] actionArgs;
        try {
          // The picker index is valid for AvailableActions because SetupEntryFields added the
          // picker items in the same order.
          actionArgs = await _argsResolver(_homogeneousThings.AvailableActions[ActionPicker.SelectedIndex]);
        } catch (OperationCanceledException) {
          ReportButton.IsEnabled = true;
          return;
        }
        var things = new List<ThingDto>();
        if (_takeThingsById) {
          // Each option is a pipe-separated string. Its first field is matched against the first
          // resolved argument, and its fields from the seventh on are thing ids. For example,
          // "A1|a|b|c|d|e|12|15" with argument "A1" gives ids 12 and 15.
          var args = _homogeneousThings.ActionArgOptions.GetOrDefault(ThingAction.ShelvedByStaff)?.FirstOrDefault(s => s.Split('|')[0] == (string)actionArgs[0]);
          var thingIds = args?.Split('|').Skip(6).Select(int.Parse).ToList();
          // If no option matched there are no things to take, and nothing is sent.
          if (thingIds == null) {
            await UserDialogs.Instance.AlertAsync($"No things found at {actionArgs[0]}.", "Nothing To Report");
            ReportButton.IsEnabled = true;
            return;
          }
          // Of the things whose ids matched, at most numOfThings are taken, in list order.
          things = _homogeneousThings.Things.Where(t => thingIds.Contains(t.ThingId)).Take(numOfThings).ToList();
        } else {
          things = _homogeneousThings.Things.Take(numOfThings).ToList();
        }
        // The loading dialog is hidden after the try/catch on both the success and error paths.
        UserDialogs.Instance.ShowLoading("Reporting Action For Things...");
        try {
          int thingsPickedCount;
          var action = _homogeneousThings.AvailableActions[ActionPicker.SelectedIndex];
          // Cross-docking records the app state's warehouse as the cross-dock site. The receiving
          // id is non-null here because the earlier check returned otherwise. PickedThingsCount is
          // not updated on this path.
          if (action == ThingAction.CrossDockedByStaff) {
            var dto = new CrossDockedThingsDto {
              Things = things,
              CrossDockedAtWarehouseId = App.Current.State.Warehouse.Id,
              CrossDockReceivingWarehouseId = SelectedWarehouseId.Value
            };
            await _farmRequests.PerformCrossDockActionOnThings(dto);
          } else if (action == ThingAction.PurchasedFromMarketByStaff || action == ThingAction.DeliveredMarketItemsToWarehouseShelfByStaff || action == ThingAction.SentToPurchaseShelfByStaff) {
            // Shelf actions send only the selected shelf id as arguments, and the resolved
            // actionArgs are ignored.
            var dto = new WarehouseOpsActionDto {
              Things = things,
              Action = action,
              CurrentWarehouseId = _warehouse.Id,
              ActionArgs = new object[] { SelectedMarketPurchaseShelfId }
            };
            // The selected id was read from this same list, so Single finds its entry. Any throw
            // still lands in the catch below.
            var shelfName = _marketPurchaseShelves.Single(mps => mps.MarketPurchaseShelfId == SelectedMarketPurchaseShelfId).Name;
            // Remembered for two minutes so the next page can preselect this shelf. It is stored
            // before the request, so a failed request still updates it.
            LastUsedShelfNameAndValidity = (shelfName, DateTimeOffset.Now.AddMinutes(2).UtcTicks);
            thingsPickedCount = await _farmRequests.PerformActionOnThings(dto);
            // A zero or negative count leaves the app's picked count unchanged.
            if (thingsPickedCount > 0) {
              App.Current.State.PickedThingsCount = thingsPickedCount;
            }
          } else {
            var dto = new WarehouseOpsActionDto {
              Things = things,
              Action = action,
              CurrentWarehouseId = _warehouse.Id,
              ActionArgs = actionArgs
            };
            thingsPickedCount = await _farmRequests.PerformActionOnThings(dto);
            if (thingsPickedCount > 0) {
              App.Current.State.PickedThingsCount = thingsPickedCount;
            }
          }
          Acr.UserDialogs.UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
          // A MovedFromShelfToShelfByStaff report always closes the page, whatever the count.
          if (action == ThingAction.MovedFromShelfToShelfByStaff) {
            await App.Current.PopPage();
          } else {
            // Removes the reported things, which came from this same list, so the next range check
            // and selection see only what remains.
            _homogeneousThings.Things = _homogeneousThings.Things.Except(things).ToList();
            // For example, with 5 recommended and 3 reported this leaves 2, so the page stays and
            // the entry is reset to 2.
            _recommendedNumOfThings -= things.Count;
            if (_recommendedNumOfThings <= 0) {
              await App.Current.PopPage();
            } else {
              // Rebuilds the picker, which resets the selection to the first action.
              SetupEntryFields();
            }
          }
        } catch (Exception ece) {
          // After an error the page stays as it was, so the same report can be retried.
          await UserDialogs.Instance.AlertAsync(ece.Message.ExtractErrorMessage(), "Error");
        }
        UserDialogs.Instance.HideLoading();
        ReportButton.IsEnabled = true;
      });
    }
    
    /// <summary>
    /// Raises change notification only when the value actually changes.
    /// </summary>
    public bool IsSelectedActionCrossDockedByStaff {
      get => _isSelectedActionCrossDockedByStaff;
      set {
        if (value == _isSelectedActionCrossDockedByStaff) return;
        _isSelectedActionCrossDockedByStaff = value;
        OnPropertyChanged();
      }
    }

    public bool DoesSelectedActionRequireMarketPurchaseShelf {
      get => _doesSelectedActionRequireMarketPurchaseShelf;
      set {
        if (value == _doesSelectedActionRequireMarketPurchaseShelf) return;
        _doesSelectedActionRequireMarketPurchaseShelf = value;
        OnPropertyChanged();
      }
    }

    protected override void OnAppearing() {
      base.OnAppearing();
      SetupEntryFields();
    }

    /// <summary>
    /// Clears and rebuilds the picker and hides the three info labels first, so a rebuild never
    /// leaves stale text visible. Each label is shown again only if a matching action is present.
    /// </summary>
    private void SetupEntryFields() {
      NumberEntry.Text = _recommendedNumOfThings.ToString();
      ActionPicker.Items.Clear();
      ExtraShelvingInfo.IsVisible = false;
      MarketPurchaseMinPrice.IsVisible = false;
      ListPrice.IsVisible = false;
      foreach (var availableAction in _homogeneousThings.AvailableActions) {
        ActionPicker.Items.Add(availableAction.ToString().TrimEnd("ByStaff").ToSpaceDelimitedString());
        if (availableAction == ThingAction.ShelvedByStaff) {
          ExtraShelvingInfo.Text = "Max Stacking Count: " + _homogeneousThings.ProductVariant.MaxCountForStacking;
          ExtraShelvingInfo.IsVisible = true;
        }
        if (availableAction == ThingAction.PurchasedFromMarketByStaff && _homogeneousThings.MarketPurchaseMinPrice.HasValue) {
          MarketPurchaseMinPrice.Text = "Estimated Market Price: " + _homogeneousThings.MarketPurchaseMinPrice;
          MarketPurchaseMinPrice.IsVisible = true;
        }
        if (availableAction == ThingAction.PurchasedFromMarketByStaff && _homogeneousThings.ProductVariant?.ListPrice != null) {
          ListPrice.Text = "List Price: " + _homogeneousThings.ProductVariant.ListPrice?.ToString("N");
          ListPrice.IsVisible = true;
        }
      }
      // Always selects the first action, whatever was chosen before the rebuild.
      ActionPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Empty text and any text that parses as an int are accepted. Anything else reverts to the
    /// previous text, so "12a" returns to "12". "-3" parses, so the report's range check rejects
    /// it.
    /// </summary>
    private void NumberEntryTextChanged(object sender, TextChangedEventArgs args) {
      if (string.IsNullOrEmpty(args.NewTextValue) || int.TryParse(args.NewTextValue, out _)) return;

      // Unhooked while reverting so that setting Text does not run this handler again.
      NumberEntry.TextChanged -= NumberEntryTextChanged;
      NumberEntry.Text = args.OldTextValue;
      NumberEntry.TextChanged += NumberEntryTextChanged;
    }

    /// <summary>
    /// A shelf or warehouse fetch that gives nothing leaves its picker empty, so the next change of
    /// action fetches again.
    /// </summary>
    private async void ActionPicker_OnSelectedItemChanged(object sender, EventArgs e) {
      // The index is -1 while SetupEntryFields has cleared the items.
      if (ActionPicker.SelectedIndex < 0) {
        WarehousePicker.IsVisible = false;
        return;
      }

      IsSelectedActionCrossDockedByStaff = _homogeneousThings.AvailableActions[ActionPicker.SelectedIndex] == ThingAction.CrossDockedByStaff;
      DoesSelectedActionRequireMarketPurchaseShelf = _homogeneousThings.AvailableActions[ActionPicker.SelectedIndex] == ThingAction.PurchasedFromMarketByStaff ||
                                                     _homogeneousThings.AvailableActions[ActionPicker.SelectedIndex] == ThingAction.SentToPurchaseShelfByStaff ||
                                                     _homogeneousThings.AvailableActions[ActionPicker.SelectedIndex] == ThingAction.DeliveredMarketItemsToWarehouseShelfByStaff;
      WarehousPickerLabel.IsVisible = IsSelectedActionCrossDockedByStaff;
      WarehousePicker.IsVisible = IsSelectedActionCrossDockedByStaff;
      MarketPurchaseShelfPickerLabel.IsVisible = DoesSelectedActionRequireMarketPurchaseShelf;
      MarketPurchaseShelfPicker.IsVisible = DoesSelectedActionRequireMarketPurchaseShelf;

      // The shelf list is fetched only while the picker is empty, so later action changes reuse
      // it.
      if (MarketPurchaseShelfPicker.IsVisible && !MarketPurchaseShelfPicker.Items.Any()) {
        _marketPurchaseShelves = (await _farmRequests.GetAllActiveMarketPurchaseShelves(_warehouse.Id))?.ToList();
        if (_marketPurchaseShelves == null) return;
        var shelfNames = _marketPurchaseShelves.Select(mps => mps.Name).ToList();
        shelfNames.Insert(0, "-- Choose Shelf --");
        // Falls back to index 0, the placeholder, when nothing is remembered or the two minutes
        // have passed. FindIndex gives -1 for a shelf that is no longer listed, and that case is
        // also reset to 0 below.
        var nameIdx = !LastUsedShelfNameAndValidity.HasValue || DateTimeOffset.Now.UtcTicks >= LastUsedShelfNameAndValidity.Value.Item2 
          ? default 
          : shelfNames.FindIndex(s => s == LastUsedShelfNameAndValidity.Value.Item1);
        if (nameIdx <= 0) {
          nameIdx = default;
        }
        MarketPurchaseShelfPicker.ItemsSource = shelfNames;
        MarketPurchaseShelfPicker.SelectedIndex = nameIdx; // "-- Choose Shelf --" is not selectable, similar to picker control with placeholder text
      }

      if (WarehousePicker.IsVisible && !WarehousePicker.Items.Any()) {
        var allWarehouses = await _farmRequests.GetAllActiveNonPerishableSourcingWarehouses();
        if (allWarehouses == null) return;
        // The app state's own warehouse is left out, so it cannot be chosen as the receiving
        // warehouse.
        _nonPerishableSourcingWarehouses = allWarehouses.Where(wh => wh.Id != App.Current.State.Warehouse.Id).ToList();
        WarehousePicker.ItemsSource = _nonPerishableSourcingWarehouses.Select(wh => wh.Name).ToList();
        // Preselects the first warehouse in the list.
        WarehousePicker.SelectedIndex = default;
      }
    }

    /// <summary>
    /// Null when the picker has no selection (index -1) or no warehouses.
    /// </summary>
    private int? SelectedWarehouseId => WarehousePicker.SelectedIndex >= 0 && _nonPerishableSourcingWarehouses?.Count > WarehousePicker.SelectedIndex 
      ? _nonPerishableSourcingWarehouses[WarehousePicker.SelectedIndex].Id 
      : (int?)null;

    /// <summary>
    /// Index 0 is the placeholder, so picker index n maps to shelf n-1. Index 3 gives the third
    /// shelf, and index 0 or -1 gives null.
    /// </summary>
    private int? SelectedMarketPurchaseShelfId => MarketPurchaseShelfPicker.SelectedIndex >= 1 && _marketPurchaseShelves?.Count > MarketPurchaseShelfPicker.SelectedIndex - 1
      ? _marketPurchaseShelves[MarketPurchaseShelfPicker.SelectedIndex - 1].MarketPurchaseShelfId
      : (int?)null;
  }
}
