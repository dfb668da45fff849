/*
 * A Xamarin.Forms page where staff report an action on a stock audit item. It builds its view
 * model, takes its title from the chosen action and fills two quantity pickers. The view model
 * gets SetupNumberPicker as a callback, and OnAppearing calls it too, so both pickers are rebuilt
 * from the view model's current maximums whenever the page shows.
 */
using System;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockAuditThingsActionPage : ContentPage
    {
        private readonly StockAuditThingsActionVm _vm;

        public StockAuditThingsActionPage(WarehouseDtoForWhOps warehouse, StockDto selectedAuditItem, ThingAction actionToPerform, bool shouldShowThingOrCartonChooser = false, bool isNewCartonFound = false)
        {
            InitializeComponent();

            BindingContext = _vm = new StockAuditThingsActionVm(warehouse, selectedAuditItem, actionToPerform, SetupNumberPicker, shouldShowThingOrCartonChooser, isNewCartonFound);
            // The title reads ActionToPerform back from the view model. For example,
            // ReportedDamagedByStaff with isNewCartonFound true gives "Report Damaged Cartons",
            // and any action not listed here falls back to "Action".
            var actionTitle = _vm.ActionToPerform == ThingAction.ReportedMissingByStaff
                ? "Missing"
                : _vm.ActionToPerform == ThingAction.ReportedDamagedByStaff
                    ? "Damaged"
                    : _vm.ActionToPerform == ThingAction.ReportedExpiredByStaff
                        ? "Expired"
                        : _vm.ActionToPerform == ThingAction.FoundSomeShit
                            ? "Found"
                            : _vm.ActionToPerform == ThingAction.MarkedForRecallByStaff
                                ? "Mark For Recall"
                                : _vm.ActionToPerform == ThingAction.SentToVendorReplacementZoneByStaff
                                    ? "Sent To Vendor Replacement"
                                    : "Action";
            var itemToPerformActionOnTitle = isNewCartonFound
            ? "Cartons"
            : "Things";

            Title = $"Report {actionTitle} {itemToPerformActionOnTitle}";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetupNumberPicker();
        }

        private void SetupNumberPicker()
        {
            // Clearing first stops repeated callbacks from appending duplicate entries. Entries
            // run from 1 to the maximum, so a maximum of 3 gives "1", "2", "3", and index 0
            // preselects quantity 1.
            NumberPicker.Items.Clear();
            for (var i = 1; i <= _vm.MaxQuantityToPerformActionOn; i++)
            {
                NumberPicker.Items.Add(i.ToString());
            }
            NumberPicker.SelectedIndex = 0;


            // The carton picker is rebuilt the same way from its own separate maximum.
            CartonNumberPicker.Items.Clear();
            for (var i = 1; i <= _vm.MaxCartonQuantityToPerformActionOn; i++)
            {
                CartonNumberPicker.Items.Add(i.ToString());
            }
            CartonNumberPicker.SelectedIndex = 0;
        }
    }
}
