/*
 * Backs a scan screen that fetches a package's info either for a tracking reference given at
 * construction or for one the user types. A null TrackingReference means input mode, which shows
 * the input UI. When a scan returns no info, the reference is reset to null so the input UI comes
 * back. The page must call OnLoad to start the scan automatically when a reference was supplied.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Acr.UserDialogs;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.Extensions;
using Egg.Forms.Shared.Net.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Extensions;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
  [AddINotifyPropertyChangedInterface]
  public class ScannedPackageWithStaticActionVm
  {
    private readonly TransportRequests _transportRequests;

    public ScannedPackageWithStaticActionVm(WarehouseDtoForWhOps warehouse, string trackingReference)
    {
      TrackingReference = trackingReference;
      _transportRequests = new TransportRequests(App.Current.State.EggTransportClient, App.Current.ApiRequester);
      GetTaskInfoCommand = new Command(async () =>
      {
        if (TrackingReference == null && TrackingReferenceInput.WhitespaceToNull() == null)
        {
          await UserDialogs.Instance.AlertAsync("No input detected!");
          return;
        }
        // A reference given at construction wins over typed input, which is used only while
        // TrackingReference is null.
        TrackingReference ??= TrackingReferenceInput;
        var packageInfo = await _transportRequests.ScanPackage(TrackingReference, warehouse);
        PackageInfoWithStaticAction = packageInfo;
        if (PackageInfoWithStaticAction == null) TrackingReference = null;
      });
    }

    public string TrackingReference { get; private set; }

    public string TrackingReferenceInput { get; set; }

    public PackageInfoWithStaticActionDto PackageInfoWithStaticAction { get; private set; }
    public bool ShowTrackingRefInputUi => TrackingReference == null;
    public bool ShowPackageInfo => PackageInfoWithStaticAction != null;

    public void OnLoad()
    {
      if (TrackingReference != null) GetTaskInfoCommand.Execute(null);
    }

    public ICommand GetTaskInfoCommand { get; }
  }
}
