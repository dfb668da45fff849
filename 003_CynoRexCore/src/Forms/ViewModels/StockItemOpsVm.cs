/*
 * View model for one audited stock item, exposing commands that either confirm the audit or open
 * the things-action page with a particular ThingAction. The commands read SelectedAuditItem when
 * run and when their enablement is checked, so they follow whichever item is currently selected
 * rather than the one passed to the constructor. Reset asks every command to re-evaluate its
 * enablement and is called once at the end of construction; it needs calling again after the
 * item's quantities change. Change notifications go through the PropertyChanged library's
 * interceptor.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Egg.Wire.Domain.Inventory;
using Xamarin.Forms;
using Pages = CynoRex.Core.Pages.Content;
using Acr.UserDialogs;
using Egg.Forms.Shared.ViewModels;
using PropertyChanged;
using CynoRex.Core.Requests;
using Egg.Shared.Backend.Domain.Inventory;
using Egg.Shared.Domain.Fulfillment;

namespace CynoRex.Core.Forms.ViewModels
{
    public class StockItemOpsVm : BaseVm, INotifyPropertyChanged
    {
        StockDto _selectedAuditItem;
        public StockDto SelectedAuditItem
        {
            get => _selectedAuditItem;
            set
            {
                if (Equals(_selectedAuditItem, value))
                    return;
                _selectedAuditItem = value;
                // IsAuditItemPerishable is derived from the selected item, so it is announced
                // along with the item itself.
                OnPropertyChanged(nameof(IsAuditItemPerishable));
                OnPropertyChanged(nameof(SelectedAuditItem));
            }
        }

        public Command Correct { get; }

        public Command LogMissing { get; }

        public Command LogExpired { get; }

        public Command LogDamaged { get; }

        public Command FoundSomeShit { get; }

        public Command MarkedForRecall { get; }
        public Command SentToVendorReplacement { get; }

        public bool IsAuditItemPerishable
        {
            // Reads through SelectedAuditItem and its ProductVariant, so both must be non-null
            // whenever a binding evaluates this.
            get => SelectedAuditItem.ProductVariant.StoreLocationType == StoreLocationType.Perishable;
        }

        public StockItemOpsVm(WarehouseDtoForWhOps warehouse, StockDto selectedAuditItem)
        {
            // Created once and captured by the Correct command, so every verification uses this
            // same requests object.
            var farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

            SelectedAuditItem = selectedAuditItem;
            // Get-only command properties are still null here, so each ?? builds a new command.
            Correct = Correct ?? new Command(async () =>
            {
                // The toast and the page pop run only after VerifyAudit completes; if it throws,
                // neither happens.
                await farmRequests.VerifyAudit(SelectedAuditItem, warehouse);
                UserDialogs.Instance.Toast("Audit Verified", TimeSpan.FromSeconds(1));
                await App.Current.PopPage();
            });

            // This and the expired and damaged commands are enabled while anything is left to
            // report in units or cartons; for example 0 units but 2 cartons still allows them.
            LogMissing = LogMissing ?? new Command(async () =>
            {
                await
                    App.Current.NavigateTo(
                        new Pages.Content.StockAuditThingsActionPage(
                            warehouse, 
                            SelectedAuditItem,
                            ThingAction.ReportedMissingByStaff, 
                            false,
                            false));
            }, () => SelectedAuditItem.Quantity != 0 || SelectedAuditItem.NumberOfCartons != 0);

            LogExpired = LogExpired ?? new Command(async () =>
            {
                await
                    App.Current.NavigateTo(
                        new Pages.Content.StockAuditThingsActionPage(warehouse, 
                            SelectedAuditItem,
                            ThingAction.ReportedExpiredByStaff,
                            false,
                            false));
            }, () => SelectedAuditItem.Quantity != 0 || SelectedAuditItem.NumberOfCartons != 0);

            LogDamaged = LogDamaged ?? new Command(async () =>
            {
                await
                    App.Current.NavigateTo(
                        new Pages.Content.StockAuditThingsActionPage(warehouse, 
                            SelectedAuditItem,
                            ThingAction.ReportedDamagedByStaff,
                            false,
                            false));
            }, () => SelectedAuditItem.Quantity != 0 || SelectedAuditItem.NumberOfCartons != 0);

            // Always enabled; the fourth argument tells the page whether the item currently has
            // any cartons.
            FoundSomeShit = FoundSomeShit ?? new Command(async () =>
            {
                await
                    App.Current.NavigateTo(
                        new Pages.Content.StockAuditThingsActionPage(warehouse, SelectedAuditItem, ThingAction.FoundSomeShit, (SelectedAuditItem.NumberOfCartons > 0), false));
            });

            // Any nonzero available quantity enables recall, negative included, while
            // SentToVendorReplacement below needs it positive: with QuantityAvailable of -1 only
            // recall is enabled.
            MarkedForRecall = MarkedForRecall ?? new Command(async () =>
                {
                    await
                        App.Current.NavigateTo(new Pages.Content.StockAuditThingsActionPage(warehouse, SelectedAuditItem, ThingAction.MarkedForRecallByStaff, false, false));
                },
                () => SelectedAuditItem.QuantityAvailable != 0);

            SentToVendorReplacement = SentToVendorReplacement ?? new Command(async () =>
                {
                    await
                        App.Current.NavigateTo(
                            new Pages.Content.StockAuditThingsActionPage(warehouse,
                                SelectedAuditItem,
                                ThingAction.SentToVendorReplacementZoneByStaff,
                                false,
                                false));
                },
                () => SelectedAuditItem.QuantityAvailable > 0);

            // Raises CanExecuteChanged on every command so bound controls query the predicates
            // against the item set above.
            Reset();
        }

        public void Reset()
        {
            Correct.ChangeCanExecute();
            LogMissing.ChangeCanExecute();
            LogExpired.ChangeCanExecute();
            LogDamaged.ChangeCanExecute();
            FoundSomeShit.ChangeCanExecute();
            MarkedForRecall.ChangeCanExecute();
            SentToVendorReplacement.ChangeCanExecute();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedNotificationInterceptor.Intercept(this, () => RaisePropertyChanged(propertyName), propertyName);
        }
    }
}
