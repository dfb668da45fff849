/*
 * Lets a user move a chosen number of frozen perishable things from one homogeneous group onto a
 * destination shelf in a warehouse. The constructor stores its inputs, sorts the shelves by name,
 * and wires up the number filter and the report command. OnAppearing fills the entry with the
 * recommended count and the picker with shelf names in that same sorted order, then preselects the
 * last shelf used. The command checks write access, the count and the shelf, then sends one
 * transfer action for the first N things. On success it records the shelf name in static state
 * shared across page instances and pops the page.
 */
using Acr.UserDialogs;
using Egg.Forms.Shared.Extensions;
using Egg.Grocery.Shared.Extensions;
using CynoRex.Core.Requests;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using System;
using System.Collections.Generic;
using System.Linq;
using Egg.Wire;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;
using Egg.Wire.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportFrozenPerishableTransferPage : ContentPage
    {
        private readonly object _reportLock = new object();

        /// <summary>
        /// Static, so it outlives this page; it is written only after a successful transfer and
        /// read by SetupEntryFields to preselect a shelf.
        /// </summary>
        private static string LastUsedShelfName;

        private readonly FarmRequests _farmRequests;
        private readonly HomogeneousThingsDto _homogeneousThings;

        private int _recommendedNumOfThings;
        private List<ShelfDto> _destinationShelves;

        public ReportFrozenPerishableTransferPage(
            WarehouseDtoForWhOps warehouse,
            HomogeneousThingsDto homogeneousThings,
            List<ShelfDto> destinationShelves,
            int recommendedNumOfThings)
        {
            InitializeComponent();

            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
            _homogeneousThings = homogeneousThings;
            _recommendedNumOfThings = recommendedNumOfThings;
            // Sorted once here, because the picker items and the SelectedIndex lookup in the
            // command both rely on this exact order.
            _destinationShelves = destinationShelves.OrderBy(s => s.Name).ToList();

            NumberEntry.TextChanged += NumberEntryTextChanged;

            if (_homogeneousThings.InfoDictionary != null)
            {
                InfoList.ItemsSource = _homogeneousThings.InfoDictionary;
            }

            InfoList.ItemSelected += (sender, _) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
            
            ReportButton.Command = new Command(async () =>
            {
                lock (_reportLock) 
                {
                    // The button is disabled before any awaited dialog or request, so further taps
                    // cannot start a second run while this one is in progress.
                    ReportButton.IsEnabled = false;
                }

                if (!App.Current.State.CanWriteData)
                {
                    await UserDialogs.Instance.AlertAsync(
                        "You don't have write access.",
                        "Error");

                    return;
                }

                // If parsing fails, numberOfThings is left at 0, which the range check below
                // rejects; an empty entry therefore shows the alert.
                int.TryParse(NumberEntry.Text, out var numberOfThings);

                // The upper bound is the group size. For example, with 5 things, entering 7 (or 0,
                // or -2) shows "Enter a number between 1 and 5."
                if (numberOfThings < 1 || numberOfThings > _homogeneousThings.Things.Count)
                {
                    await UserDialogs.Instance.AlertAsync(
                        $"Enter a number between 1 and {_homogeneousThings.Things.Count}.",
                        "Invalid Number Entered");

                    ReportButton.IsEnabled = true;
                    return;
                }

                // With no destination shelves the picker has no selection (index -1).
                if (ShelfPicker.SelectedIndex < 0)
                {
                    await UserDialogs.Instance.AlertAsync("You must pick a destination shelf", "No Shelf Selected");
                    ReportButton.IsEnabled = true;
                    return;
                }
  
                // Takes the first N things in list order, not a subset picked by the user.
                var things = _homogeneousThings.Things.Take(numberOfThings).ToList();

                UserDialogs.Instance.ShowLoading("Moving Things...");

                try
                {
                    // SelectedIndex indexes _destinationShelves because the picker items are added
                    // in that same Name order; -1 (no shelves) was turned away above.
                    var selectedShelf = _destinationShelves[ShelfPicker.SelectedIndex];

                    // Move Things to Warehouse
                    var warehouseOpsActionDto = new WarehouseOpsActionDto
                    {
                        Things = things,
                        Action = ThingAction.TransferredStockByStaff,
                        CurrentWarehouseId = warehouse.Id,
                        ActionArgs = new object[] {selectedShelf.Name}
                    };
                    await _farmRequests.PerformActionOnThings(warehouseOpsActionDto);

                    // Set only after the request returns, so a failed transfer keeps the earlier
                    // preselection.
                    LastUsedShelfName = selectedShelf.Name;

                    UserDialogs.Instance.Toast("Moved", TimeSpan.FromSeconds(1));

                    await App.Current.PopPage();
                }
                catch (ErrorCodeException errorException)
                {
                    await UserDialogs.Instance.AlertAsync(
                        errorException.Message.ExtractErrorMessage(),
                        "Error");
                }

                // Reached after a caught ErrorCodeException, so the page stays open with the
                // button enabled for another try.
                UserDialogs.Instance.HideLoading();
                ReportButton.IsEnabled = true;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so coming back to this page resets both the count and the
            // shelf choice.
            SetupEntryFields();
        }

        void SetupEntryFields()
        {
            NumberEntry.Text = _recommendedNumOfThings.ToString();

            // Clearing first keeps shelf names from being added twice when the page appears again.
            ShelfPicker.Items.Clear();

            //Frozen Perishables do not require the "Extra Shelves Required" label.
            ExtraShelvingInfo.IsVisible = false;

            foreach (var shelf in _destinationShelves)
            {
                ShelfPicker.Items.Add(shelf.Name);
            }

            // FindIndex gives -1 when no shelf matches the saved name, which also covers the first
            // run, when no name has been saved yet; that is mapped to 0, the first shelf. For
            // example, if the saved name is at index 2 the picker shows index 2, and an unknown
            // name shows index 0.
            ShelfPicker.SelectedIndex = _destinationShelves
                .FindIndex(s => s.Name == LastUsedShelfName)
                .Pipe(index => index > 0 ? index : 0);
        }

        private void NumberEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Keeps text that is empty or parses as an int, so the user can clear the field; a
            // value such as "-3" passes here and is rejected by the range check.
            if (!(string.IsNullOrEmpty(args.NewTextValue) || int.TryParse(args.NewTextValue, out _)))
            {
                // Detached while the old text is restored so that setting Text does not call this
                // handler again.
                NumberEntry.TextChanged -= NumberEntryTextChanged;

                NumberEntry.Text = args.OldTextValue;

                NumberEntry.TextChanged += NumberEntryTextChanged;
            }
        }
    }
}
