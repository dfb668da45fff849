/*
 * Shows one scanned package's details and the transport actions it may take at the current
 * warehouse, then reports the action the user picks. LoadPackageInfoAndAvailableActions must run
 * before ReportAction, because it fills PackageInfo from the task history and transport task and
 * fills AvailableActions, preselecting the first one. ReportActionCommand only calls ReportAction,
 * which maps the chosen action name to a TransportRequests call by its prefix and closes the page
 * once that call succeeds. The empty-state flags depend on IsLoading, so those views stay hidden
 * until loading ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Forms.Shared.Net.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.ErrorCode;
using PropertyChanged;
using Xamarin.Forms;
using StringExtensions = Egg.Wire.Extensions.StringExtensions;

namespace CynoRex.Core.Forms.ViewModels
{
  [AddINotifyPropertyChangedInterface]
  public class ScannedPackageVm
  {
    private readonly WarehouseDtoForWhOps _warehouse;
    private readonly TransportRequests _transportRequests;

    public ScannedPackageVm(WarehouseDtoForWhOps warehouse, string trackingReference)
    {
      _warehouse = warehouse;
      TrackingReference = trackingReference;
      ReportActionCommand = new Command(async () =>
        {
          await ReportAction();
        }
      );
      _transportRequests = new TransportRequests(App.Current.State.EggTransportClient, App.Current.ApiRequester);
    }

    public string TrackingReference { get; }

    /// <summary>
    /// Starts true so that NoPackageInfoToShow and NoActionsToShow stay false before the first load
    /// completes.
    /// </summary>
    public bool IsLoading { get; private set; } = true;

    public PackageInfoDto PackageInfo { get; private set; }

    public IList<TaskAction> AvailableActions { get; set; }
    public TaskAction SelectedAction { get; set; }

    public bool ShowPackageInfo => PackageInfo != null;

    public string CurrentWarehouseName => _warehouse?.GetHubName();

    public bool NoPackageInfoToShow => !IsLoading && !ShowPackageInfo;

    /// <summary>
    /// True both for a null list and for a list left empty after filtering.
    /// </summary>
    public bool NoActionsToShow => !IsLoading && (AvailableActions == null || AvailableActions.Count < 1);

    public Command ReportActionCommand { get; }

    public async Task LoadPackageInfoAndAvailableActions()
    {
      IsLoading = true;
      var taskHistoryTask = _transportRequests.GetTaskHistory(TrackingReference);
      var transportTaskTask = _transportRequests.GetTransportTask(TrackingReference);
      var availableActionsTask = _transportRequests.GetValidOpsActionsForTask(TrackingReference, _warehouse);
      // The three requests run concurrently, and reading Result afterwards does not block because
      // WhenAll has already finished them.
      await Task.WhenAll(taskHistoryTask, transportTaskTask, availableActionsTask);
      // Fields come from the first task history entry, or are null when the history result is
      // null. The address is joined as "name, phone" on one line and the street on the next.
      PackageInfo = new PackageInfoDto
      {
        Status = taskHistoryTask.Result?[0].Status,
        SendingHub = transportTaskTask.Result?.Info.ManagingHub,
        ReceivingHub = transportTaskTask.Result?.ThirdPartyDeliveryTask?.ToHub,
        MerchantRef = taskHistoryTask.Result?[0].MerchantRef,
        AddressStr = taskHistoryTask.Result?[0].AddressInfo?.FullName + ", "
                                                                      + taskHistoryTask.Result?[0].AddressInfo?.PhoneNumber + "\n"
                                                                      + taskHistoryTask.Result?[0].AddressInfo?.StreetAddress,
        AreaStr = taskHistoryTask.Result?[0].AddressInfo?.DeliveryArea.Name
      };
      // Blank names and the two Reconcile actions are dropped, so they can never be selected or
      // reported from this screen.
      AvailableActions = availableActionsTask.Result?
        .Where(n => StringExtensions.WhitespaceToNull(n) != null && n != "ReconcileFailure" && n != "ReconcileDelivery")
        .Select(n => new TaskAction { ActionName = n })
        .ToList();
      // With no actions, SelectedAction keeps whatever value it had before.
      if (AvailableActions?.Count > 0) SelectedAction = AvailableActions[0];
      IsLoading = false;
    }

    public async Task ReportAction()
    {
      UserDialogs.Instance.ShowLoading("Reporting Action...");
      try
      {
        // Checks run in this order and stop at the first match. SortToHub and SortReturnToHub
        // names carry the target hub as their second space-separated word, so "SortToHub X" sends
        // the package to hub X.
        if (PerformActionStartingWith("DelegateToDelivery")) await _transportRequests.DelegateToDelivery(TrackingReference, _warehouse);
        else if (PerformActionStartingWith("DelegateToReturnDelivery")) await _transportRequests.DelegateToReturnDelivery(TrackingReference, _warehouse);
        else if (PerformActionStartingWith("SortToHub")) await _transportRequests.SortToHub(TrackingReference, _warehouse, SelectedAction.ActionName.Split(' ')[1]);
        else if (PerformActionStartingWith("SortReturnToHub")) await _transportRequests.SortToReturnHub(TrackingReference, _warehouse, SelectedAction.ActionName.Split(' ')[1]);
        else if (PerformActionStartingWith("MarkRescheduledAsReady")) await _transportRequests.MarkRescheduledAsReady(TrackingReference, _warehouse);
        else if (PerformActionStartingWith("MarkMissing")) await _transportRequests.MarkMissing(TrackingReference, _warehouse);
        else throw new NotSupportedException($"{SelectedAction.DisplayName} Can't Be Reported Here");

        UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
        // Only reached when the request succeeded; any exception skips both the toast and the pop.
        await App.Current.PopPage();
      }
      catch (Exception ex)
      {
        await UserDialogs.Instance.AlertAsync(ex.Message.ExtractErrorMessage(), "Error");
      }
      // Placed after the catch so the spinner is hidden both on success and after any error's
      // alert.
      UserDialogs.Instance.HideLoading();
    }

    private bool PerformActionStartingWith(string prefix)
    {
      // Requires SelectedAction and its ActionName to be set. The comparison is case-sensitive and
      // uses the current culture.
      return SelectedAction.ActionName.StartsWith(prefix, StringComparison.CurrentCulture);
    }

    public class TaskAction
    {
      public string ActionName { get; set; }

      /// <summary>
      /// Turns an action name into a label using the same prefixes as ReportAction, so
      /// "SortReturnToHub X" becomes "Send To X". The three delivery-type actions share one label,
      /// and any other name goes through ToSpaceDelimitedString.
      /// </summary>
      public string DisplayName
      {
        get
        {
          if (ActionName.StartsWith("SortToHub")) return $"Send To {ActionName.Split(' ')[1]}";
          if (ActionName.StartsWith("DelegateToDelivery")) return "Ready For Delivery";
          if (ActionName.StartsWith("SortReturnToHub")) return $"Send To {ActionName.Split(' ')[1]}";
          if (ActionName.StartsWith("DelegateToReturnDelivery")) return "Ready For Delivery";
          if (ActionName.StartsWith("MarkRescheduledAsReady")) return "Ready For Delivery";
          if (ActionName.StartsWith("MarkMissing")) return "Flag Missing";

          return ActionName.ToSpaceDelimitedString();
        }
      }
    }
  }
}
