/*
 * A page for reporting how many units of one product variant were found in a warehouse. The
 * constructor wires two handlers: a text guard that keeps the entry parseable as an integer, and a
 * report button handler. The report handler checks write access and the count, calls FarmRequests,
 * shows a short toast and pops the page on success, or shows the extracted error message
 * otherwise. Each time the page appears, the count resets to "1".
 */
using System;
using Acr.UserDialogs;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Pages
{
    public partial class AddProductToReturnResiduePage : ContentPage
    {
        private readonly FarmRequests _farmRequests;

        public AddProductToReturnResiduePage(WarehouseDtoForWhOps warehouse, int productVariantId)
        {
            InitializeComponent();

            _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

            NumberEntry.TextChanged += NumberEntryTextChanged;

            ReportButton.Clicked += async (a, b) =>
            {
                if (!App.Current.State.CanWriteData)
                {
                    await UserDialogs.Instance.AlertAsync("You don't have write access.", "Error");
                    return;
                }

                // TryParse fails on empty, non-numeric or out-of-range text, and "0" or "-5" parse
                // but fail the less-than-1 check.
                if (!int.TryParse(NumberEntry.Text, out var number) || number < 1)
                {
                    await UserDialogs.Instance.AlertAsync("Enter a correct number greater than 0",
                        "Invalid Number Entered");
                    return;
                }

                UserDialogs.Instance.ShowLoading("Reporting Things Found...");
                try
                {
                    await _farmRequests.ReportNewThingsFoundInACorner(warehouse, productVariantId,
                        number);
                    UserDialogs.Instance.Toast(new ToastConfig("Reported")
                        .SetPosition(ToastPosition.Bottom)
                        .SetDuration(new TimeSpan(0, 0, 0, 1)));
                    // The page is popped only after the request succeeds; on failure the user
                    // stays here to retry.
                    await App.Current.PopPage();
                }
                catch (Exception e)
                {
                    await UserDialogs.Instance.AlertAsync(e.Message.ExtractErrorMessage(), "Error");
                }

                // Reached after both success and any error, so the loading indicator is hidden in
                // either case.
                UserDialogs.Instance.HideLoading();
            };

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetupEntryFields();
        }

        private void SetupEntryFields()
        {
            // Runs on every appearance, so any earlier entry is discarded; "1" parses, so the text
            // guard leaves it.
            NumberEntry.Text = "1";
        }

        private void NumberEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Empty text is let through so the field can be cleared, and Report rejects it
            // instead.
            if (!string.IsNullOrEmpty(args.NewTextValue))
                if (!int.TryParse(args.NewTextValue, out var value))
                {
                    // Unsubscribing first stops the restoring assignment from re-entering this
                    // handler; typing "12a" after "12" puts back "12".
                    NumberEntry.TextChanged -= NumberEntryTextChanged;
                    NumberEntry.Text = args.OldTextValue;
                    NumberEntry.TextChanged += NumberEntryTextChanged;
                }
        }

    }
}
