/*
 * A Xamarin.Forms page for reporting a shipment as ready: the constructor builds a FarmRequests
 * from app state, binds the given view model and wires the report button to a write-access check,
 * the mark-ready request and a page pop. Appearing locks the task, fetches its collections and
 * starts the shipment timer; disappearing stops it.
 */
using System;
using Acr.UserDialogs;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Requests;
using Egg.Wire.ErrorCode;
using Xamarin.Forms;

namespace CynoRex.Core.Pages
{
    public partial class ReportShipmentActionPage : ContentPage
    {
        private readonly FarmRequests _farmRequests;
        private readonly HomogeneousThingsOpsVm _vm;

        public ReportShipmentActionPage(HomogeneousThingsOpsVm vm)
        {
            InitializeComponent();

            _farmRequests = new FarmRequests(
                App.Current.State.EggFarmClient,
                App.Current.ApiRequester
            );

            BindingContext = _vm = vm;

            // For postfix "12" and area "North" this gives "#12 (North)"; a null Address leaves
            // "#12 ()", since null concatenates as empty.
            Title = "#" + _vm.ShipmentTask.ShipmentPostfix + " (" + _vm.ShipmentTask.Address?.Area + ")";

            ReportButton.Clicked += async (a, b) =>
            {
                // Checked before ShowLoading, so a denied user never sees the spinner.
                if (!App.Current.State.CanWriteData)
                {
                    await UserDialogs.Instance.AlertAsync("You don't have write access.", "Error");
                    return;
                }

                UserDialogs.Instance.ShowLoading("Reporting Action For Shipment...");

                try
                {
                    await _farmRequests.MarkReadyFifteenMinuteShipment(
                        _vm.ShipmentTask.ShipmentId
                    );

                    UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
                    // Hidden here because the return below skips the HideLoading after the catch.
                    UserDialogs.Instance.HideLoading();
                    await App.Current.PopPage();
                    return;
                }
                catch (ErrorCodeException e)
                {
                    // Only ErrorCodeException is handled; the alert is awaited before the loading
                    // indicator is hidden.
                    await UserDialogs.Instance.AlertAsync(
                        e.Message.ExtractErrorMessage(),
                        "Error"
                    );
                }

                UserDialogs.Instance.HideLoading();
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Awaited first, so the timer starts only after locking and fetching finish.
            await _vm.LockTaskAndFetchThingsCollections();
            _vm.ShipmentTask.StartTimer();

            ActionPicker.Items.Clear();

            ActionPicker.Items.Add("Mark Ready");

            ActionPicker.SelectedIndex = 1;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with StartTimer in OnAppearing.
            _vm.ShipmentTask.StopTimer();
        }

        /// <summary>
        /// Clears the selection so tapped rows do not stay highlighted.
        /// </summary>
        public void OnItemSelectedOrDeselected(object sender, SelectedItemChangedEventArgs args)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
