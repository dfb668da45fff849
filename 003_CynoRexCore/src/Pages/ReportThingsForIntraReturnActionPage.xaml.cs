/*
 * Lets staff report one warehouse action for some or all of a group of identical things during an
 * intra-return, sending it to the farm backend. The constructor stores the DTOs, wires the button
 * and entry, and drops SentToReturnZoneByStaff from the group's actions. SetupEntryFields runs on
 * each appearance to fill the picker and count. ReportThingAction checks the count, sends the
 * first N things with the chosen action, then either closes the page or trims the group and
 * refreshes the fields. The group DTO and the remaining counter are shared state that each report
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Requests;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Wire;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    public partial class ReportThingsForIntraReturnActionPage : ContentPage
    {
        /// <summary>
        /// Built from app-wide state and used only when a report is sent.
        /// </summary>
        private readonly FarmRequests _farmRequests;
    
        private readonly object _reportLock = new object();
        
        private readonly HomogeneousThingsDto _homogeneousThings;
        
        private readonly IntraReturnDto _intraReturnDto;

        /// <summary>
        /// Its result goes into ActionArgs, so every action sent from this page carries an empty
        /// argument array.
        /// </summary>
        private readonly Func<ThingAction, Task<object[]>> _argsResolver;
        
        /// <summary>
        /// Starts from the caller's value, not Things.Count; each report lowers it, and the page
        /// closes once it reaches zero or below.
        /// </summary>
        private int _availableNumberOfThings;

        public ReportThingsForIntraReturnActionPage(
            IntraReturnDto intraReturnDto,
            HomogeneousThingsDto homogeneousThings, 
            int availableNumberOfThings)
        {
            InitializeComponent();


            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

            _homogeneousThings = homogeneousThings;
            _availableNumberOfThings = availableNumberOfThings;
            _intraReturnDto = intraReturnDto;

            _argsResolver = _ => Task.FromResult(new object[0]);

            ReportButton.Command = new Command(async () => { await ReportThingAction(); });
            NumberEntry.TextChanged += NumberEntryTextChanged;

            // Removing it before the picker is filled keeps picker indices in step with
            // AvailableActions.
            _homogeneousThings.AvailableActions.Remove(ThingAction.SentToReturnZoneByStaff);

            if (_homogeneousThings.InfoDictionary != null)
            {
                InfoList.ItemsSource = _homogeneousThings.InfoDictionary;
            }

            // Clearing the selection straight away keeps the info list display-only.
            InfoList.ItemSelected += (sender, _) =>
            {
                ((ListView) sender).SelectedItem = null;
            };
        }

        private async Task ReportThingAction()
        {
            lock (_reportLock)
            {
                ReportButton.IsEnabled = false;
            }

            if (!App.Current.State.CanWriteData)
            {
                await UserDialogs.Instance.AlertAsync("You don't have write access.", "Error");
                
                return;
            }

            // A failed parse, such as on empty text, leaves 0, which the range check below
            // rejects.
            int.TryParse(NumberEntry.Text, out var enteredAmount);

            // The upper bound is the current Things count; with 5 things, entering 6 gives "Enter
            // a number between 1 and 5."
            if (enteredAmount < 1 || enteredAmount > _homogeneousThings.Things.Count)
            {
                await UserDialogs.Instance.AlertAsync($"Enter a number between 1 and {_homogeneousThings.Things.Count}.", "Invalid Number Entered");
                
                ReportButton.IsEnabled = true;
                return;
            }

            // Reports the first N things in list order.
            var thingsToReport = _homogeneousThings.Things.Take(enteredAmount).ToList();

            UserDialogs.Instance.ShowLoading("Reporting Action For Things...");

            try
            {
                // The picker was filled in AvailableActions order, so its selected index maps
                // directly onto this list.
                var selectedAction = _homogeneousThings.AvailableActions[ActionPicker.SelectedIndex];
                var args = await _argsResolver(_homogeneousThings.AvailableActions[ActionPicker.SelectedIndex]);
                
                if (selectedAction == ThingAction.SentToReturnZoneByStaff)
                {
                    throw new InvalidOperationException($"{nameof(ThingAction.SentToReturnZoneByStaff)} is not allowed here");
                }
                
                var warehouseOpsAction = new WarehouseOpsActionDto
                {
                    Things = thingsToReport,
                    Action = selectedAction,
                    CurrentWarehouseId = _intraReturnDto.ReturnFromWarehouseId,
                    ActionArgs = args
                };
                
                await _farmRequests.PerformActionOnThings(warehouseOpsAction);

                UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
                
                // After SentToDispatchWarehouseByStaff the page closes at once, even if some things are still
                // left.
                if (selectedAction == ThingAction.SentToDispatchWarehouseByStaff)
                {
                    UserDialogs.Instance.HideLoading();
                    await App.Current.PopPage();
                    return;
                }

                // Removes the reported items by equality; with 5 things and 2 reported, 3 remain
                // and the counter drops from 5 to 3.
                _homogeneousThings.Things = _homogeneousThings.Things.Except(thingsToReport).ToList();

                _availableNumberOfThings -= thingsToReport.Count;

                if (_availableNumberOfThings <= 0)
                {
                    await App.Current.PopPage();
                }
                else
                {
                    SetupEntryFields();
                }
            }
            catch (ErrorCodeException exception)
            {
                // Only ErrorCodeException is turned into an alert; afterwards the loading dialog
                // is hidden and the button re-enabled.
                await UserDialogs.Instance.AlertAsync(exception.Message.ExtractErrorMessage(), "Error");
            }

            UserDialogs.Instance.HideLoading();
            ReportButton.IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            SetupEntryFields();
        }

        /// <summary>
        /// Resets the count to the remaining number, rebuilds the action labels, hides the extra
        /// shelving info and preselects the first action.
        /// </summary>
        private void SetupEntryFields()
        {
            NumberEntry.Text = _availableNumberOfThings.ToString();
        
            ActionPicker.Items.Clear();
            
            ExtraShelvingInfo.IsVisible = false;

            foreach (var availableAction in _homogeneousThings.AvailableActions)
            {
                // Labels are added in AvailableActions order, which ReportThingAction relies on
                // when it reads SelectedIndex.
                ActionPicker.Items.Add(availableAction.ToString().TrimEnd("ByStaff").ToSpaceDelimitedString());
            }
        
            ActionPicker.SelectedIndex = 0;
        }

        private void NumberEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Empty text is allowed so the field can be cleared; any other text that is not an
            // integer is reverted to the previous value.
            if (!string.IsNullOrEmpty(args.NewTextValue) && !int.TryParse(args.NewTextValue, out _))
            {
                // Unsubscribing first stops the reset of Text from raising this handler again.
                NumberEntry.TextChanged -= NumberEntryTextChanged;
                NumberEntry.Text = args.OldTextValue;
                NumberEntry.TextChanged += NumberEntryTextChanged;
            }
        }
    }
}
