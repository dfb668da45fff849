/*
 * Lets a user report one staff action on some or all cartons of a homogeneous group. The
 * constructor wires a numeric guard on the count entry, a display-only info list and the report
 * command. Each time the page appears, SetupEntryFields fills in the recommended count and the
 * action picker. The report command checks write access and the entered count, then resolves extra
 * arguments for the chosen action and sends the first N cartons. Afterwards it drops those cartons
 * and lowers the recommended count, closing the page once that count runs out or after a pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Requests;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;
using Xamarin.Forms;

namespace CynoRex.Core.Pages
{
    public partial class ReportCartonsActionPage
    {
        private readonly FarmRequests _farmRequests;
        private readonly HomogeneousCartonsDto _homogeneousCartons;
        /// <summary>
        /// Supplies extra arguments for the chosen action; throwing OperationCanceledException
        /// aborts the report without sending anything.
        /// </summary>
        private readonly Func<ThingAction, Task<object[]>> _argsResolver;
        private readonly object _reportLock = new object();
        /// <summary>
        /// Lowered by each successful report; when it drops to zero or below, the page closes.
        /// </summary>
        private int _recommendedNumOfCartons;

        public ReportCartonsActionPage(
            WarehouseDtoForWhOps warehouse,
            HomogeneousCartonsDto homogeneousCartons,
            int recommendedNumOfCartons,
            Func<ThingAction, Task<object[]>> argsResolver = null)
        {
            InitializeComponent();
            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
            _homogeneousCartons = homogeneousCartons;
            _recommendedNumOfCartons = recommendedNumOfCartons;
            // With no resolver given, actions are sent with an empty argument array.
            _argsResolver = argsResolver ?? ((action) =>
            {
                return Task.FromResult(new object[0]);
            });

            NumberEntry.TextChanged += NumberEntryTextChanged;

            if (_homogeneousCartons.InfoDictionary != null)
                InfoList.ItemsSource = _homogeneousCartons.InfoDictionary;

            // Clearing the selection straight away means rows never stay highlighted.
            InfoList.ItemSelected += (sender, args) => { ((ListView) sender).SelectedItem = null; };

            ReportButton.Command = new Command(async () =>
            {
                lock (_reportLock)
                    ReportButton.IsEnabled = false;
                if (!App.Current.State.CanWriteData)
                {
                    await UserDialogs.Instance.AlertAsync("You don't have write access.", "Error");
                    return;
                }

                // A failed parse leaves 0, which the range check rejects. A null carton list counts
                // as no cartons, so every number is rejected.
                int.TryParse(NumberEntry.Text, out var numberOfCartonsToReport);
                // With 5 cartons, "6" and "0" are rejected and "3" is accepted.
                if (numberOfCartonsToReport < 1 ||
                    numberOfCartonsToReport > (_homogeneousCartons.Cartons?.Count ?? 0))
                {
                    await UserDialogs.Instance.AlertAsync(
                        $"Enter a number between 1 and {_homogeneousCartons.Cartons?.Count ?? 0}.",
                        "Invalid Number Entered");
                    ReportButton.IsEnabled = true;
                    return;
                }
                object[] args;
                try
                {
                    // The picker index lines up with AvailableActions because SetupEntryFields
                    // adds one picker item per action, in the same order.
                    args = await _argsResolver(_homogeneousCartons.AvailableActions[ActionPicker.SelectedIndex]);
                }
                catch (OperationCanceledException)
                {
                    ReportButton.IsEnabled = true;
                    return;
                }

                var cartonsToReport = new List<CartonDto>();
                // Reports the first N cartons in list order.
                cartonsToReport = _homogeneousCartons.Cartons.Take(numberOfCartonsToReport).ToList();

                var cartonAction = new CartonActionDto
                {
                    Cartons = cartonsToReport,
                    Action = _homogeneousCartons.AvailableActions[ActionPicker.SelectedIndex],
                    CurrentWarehouseId = warehouse.Id,
                    ActionArgs = args
                };

                UserDialogs.Instance.ShowLoading("Reporting Action For Cartons...");

                try
                {
                    var picksLeft = await _farmRequests.PerformCartonAction(cartonAction);
                    
                    UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
                    // The picked count is only updated when the server returns a positive value.
                    if (picksLeft > 0)
                        App.Current.State.PickedThingsCount = picksLeft;
                    // Picking ends the flow at once, with no bookkeeping on the remaining cartons.
                    if (cartonAction.Action == ThingAction.PickedByStaff)
                    {
                        UserDialogs.Instance.HideLoading();
                        await App.Current.PopPage();
                        return;
                    }

                    // Removes the reported cartons, so the next report takes the ones that follow.
                    _homogeneousCartons.Cartons = _homogeneousCartons.Cartons
                        .Except(cartonsToReport)
                        .ToList();

                    // For example, with a recommended count of 5, reporting 3 leaves 2 and the
                    // entry is reset to 2; reporting 2 more reaches 0 and closes the page.
                    _recommendedNumOfCartons -= cartonsToReport.Count;

                    if (_recommendedNumOfCartons <= 0)
                        await App.Current.PopPage();
                    else SetupEntryFields();
                }

                catch (ErrorCodeException e)
                {
                    // On error the carton list and recommended count stay unchanged, so the user
                    // can retry.
                    await UserDialogs.Instance.AlertAsync(e.Message.ExtractErrorMessage(), "Error");
                }

                // Reached after an error and after a successful non-pick report.
                UserDialogs.Instance.HideLoading();
                ReportButton.IsEnabled = true;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetupEntryFields();
        }

        /// <summary>
        /// Also runs after each partial report, so the picker is cleared before it is refilled.
        /// </summary>
        private void SetupEntryFields()
        {
            #region NumberOfCartons

            NumberEntry.Text = _recommendedNumOfCartons.ToString();

            #endregion

            #region Actions

            ActionPicker.Items.Clear();

            // Hidden first, then shown only if shelving is among the available actions.
            ExtraShelvingInfo.IsVisible = false;
            foreach (var action in _homogeneousCartons.AvailableActions)
            {
                // The label comes from the enum name, with a trailing "ByStaff" trimmed off.
                ActionPicker.Items.Add(action.ToString().TrimEnd("ByStaff").ToSpaceDelimitedString());
                if (action == ThingAction.ShelvedByStaff)
                {
                    ExtraShelvingInfo.Text = "Max Stacking Count: " +
                                             _homogeneousCartons.ProductVariant.MaxCountForStacking;
                    ExtraShelvingInfo.IsVisible = true;
                }
            }

            // Selects the first action; this needs AvailableActions to hold at least one entry.
            ActionPicker.SelectedIndex = 0;

            #endregion
        }

        private void NumberEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Empty text is allowed so the field can be cleared before a new number is typed.
            if (string.IsNullOrEmpty(args.NewTextValue) || int.TryParse(args.NewTextValue, out var _))
                return;

            // The handler is detached while the old text is restored, so the restore does not fire
            // this handler again.
            NumberEntry.TextChanged -= NumberEntryTextChanged;
            NumberEntry.Text = args.OldTextValue;
            NumberEntry.TextChanged += NumberEntryTextChanged;
        }
    }
}
