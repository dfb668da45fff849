/*
 * Lets the user report that every warehouse's things have been sorted. The view model's
 * WarehousesAndHomoThings pairs a warehouse (Item1) with its things and a Toggle flag (Item2), and
 * these pairs drive the page. Toggling updates the report button, and reporting flattens all pairs
 * into one SortingOpsActionDto sent through FarmRequests. A reply of "completed" finishes at once,
 * another non-blank reply is polled as a batch id, and a blank reply counts as failure; each of
 * these pops the page. A caught ErrorCodeException instead reloads the distribution, as appearing
 * does.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Forms.Shared.Extensions;
using Egg.Wire;
using Egg.Wire.Domain.Fulfillment;
using Egg.Wire.ErrorCode;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductSortingPage : ContentPage
    {
        private readonly FarmRequests _farmRequests;
        private readonly ProductSortingVM _vm;

        public ProductSortingPage(ProductSortingVM vm)
        {
            // One view model instance is both the binding source and the data the click and toggle
            // handlers read.
            BindingContext = _vm = vm;
            InitializeComponent();
            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

            // Clearing the selection after each tap keeps rows from staying selected; taps with no
            // item are ignored.
            warehouseListView.ItemTapped += delegate (object sender, ItemTappedEventArgs e)
            {
                if (e.Item == null) { return; }
                (sender as ListView).SelectedItem = null;
            };
            // Starts disabled; Handle_Toggled enables it once every toggle is on.
            ReportButton.IsEnabled = false;
            ReportButton.Clicked += async (object a, EventArgs b) =>
            {
                // Write access is checked on every click, before any validation or request.
                if (!App.Current.State.CanWriteData)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("You don't have write access.", "Error");
                    return;
                }

                // Repeats the toggle rule because the button state only follows Toggled events;
                // with an empty list nothing fails here and an empty Things list is sent.
                var doesNotHaveAnAction = vm.WarehousesAndHomoThings.Any(w => w.Item2.Toggle == false);
                if(doesNotHaveAnAction)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("All Warehouses Must Be Marked As Sorted Before Reporting", "Sort Everything!");
                    return;
                }

                // One entry per thing, tagged with its warehouse id; e.g. two warehouses holding 3
                // and 2 things give 5 entries, each carrying the Version it was loaded with.
                var thingsWithSortingAction = vm.WarehousesAndHomoThings
                    .SelectMany(wh =>
                        wh.Item2.HomogeneousThingsDto.Things.Select(t =>
                            new ThingWithWarehouseIdDto()
                            {
                                ThingId = t.ThingId,
                                Version = t.Version,
                                WarehouseId = wh.Item1.Id
                            })).ToList();
                var sortingActionDto = new SortingOpsActionDto()
                {
                    Things = thingsWithSortingAction
                };

                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Reporting Action For Things...");
                try
                {
                    string possibleId = await _farmRequests.PerformSortingActionOnThingsForWarehouses(sortingActionDto);
                    if(possibleId == "completed")
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
                        await App.Current.PopPage();
                    }
                    else if (!string.IsNullOrWhiteSpace(possibleId))
                    {
                        // One minute passes before the first check, then up to 10 checks follow
                        // with a minute after each, so about 11 minutes pass before giving up.
                        // Status is lower-cased, so "Succeeded" matches.
                        await Task.Delay(TimeSpan.FromMinutes(1));
                        for(int i = 0; i < 10; i++)
                        {
                            var status = (await _farmRequests.GetHangfireBatchStatus(possibleId)).ToLower();
                            if (status == "succeeded")
                            {
                                Acr.UserDialogs.UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
                                await App.Current.PopPage();
                                return;
                            }
                            else if(status == "completed")
                            {
                                // Here a "completed" status is reported as an error, unlike the
                                // first reply where "completed" means success; any other status
                                // keeps the loop going.
                                Acr.UserDialogs.UserDialogs.Instance.Toast("Error Reporting Sorting For Large Number Of Items. Contact Tech", TimeSpan.FromSeconds(1));
                                await App.Current.PopPage();
                                return;
                            }

                            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Still Sorting...");
                            await Task.Delay(TimeSpan.FromMinutes(1));
                        }
                        
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Error Reporting Sorting For Large Number Of Items. Contact Tech", TimeSpan.FromSeconds(1));
                        await App.Current.PopPage();
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Error Calling Sorting Api. Try Again", TimeSpan.FromSeconds(1));
                        await App.Current.PopPage();
                    }
                }
                catch (ErrorCodeException ex)
                {
                    // The missing-thing code gets a fixed message because the screen reloads right
                    // after; other codes show the text extracted from the exception message.
                    var message = ex.ErrorCode.Equals(WarehouseOpsErrorCode.ThingDoesNotExistsInTheWarehouseToSort) ?
                        "Sorting Quantities Changed. Screen Will Reload" : ex.Message.ExtractErrorMessage();
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, "Error");
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await _vm.SetupWarehouseDistribution();
                }
                // Runs after success, failure and the catch alike; on paths that pop the page it
                // runs after the pop.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            };
        }

        void Handle_Toggled(object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // All is true for an empty list, so the button enables in that case.
            ReportButton.IsEnabled = _vm.WarehousesAndHomoThings.All(w => w.Item2.Toggle == true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first, so returning to the page refreshes the
            // distribution.
            await _vm.SetupWarehouseDistribution();
        }
    }
}
