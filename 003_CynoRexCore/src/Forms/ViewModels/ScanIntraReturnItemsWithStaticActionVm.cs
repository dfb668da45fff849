/*
 * Backs a scan screen that looks up, by shipment tag, the items waiting in the intra-return zone
 * and opens the return confirmation page for them. It builds its own FarmRequests client and keeps
 * the warehouse in the command's closure, so only ShipmentTag is read when the command runs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Acr.UserDialogs;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Pages.Content;
using CynoRex.Core.Requests;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Extensions;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
  [AddINotifyPropertyChangedInterface]
  public class ScanIntraReturnItemsWithStaticActionVm
  {
    private readonly FarmRequests _farmRequests;

    public ScanIntraReturnItemsWithStaticActionVm(WarehouseDtoForWhOps warehouse, string shipmentTag)
    {
      ShipmentTag = shipmentTag;
      _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
      IntraReturnCommand = new Command(async () =>
      {
        if (ShipmentTag.IsBlank())
        {
          await UserDialogs.Instance.AlertAsync("No input detected!");
          return;
        }
        try
        {
          var intraReturnResult = await _farmRequests.PrepareIntraReturn(ShipmentTag, warehouse);
          // A null lookup is turned into an exception so that it reaches the same error alert as a
          // failed request.
          if (intraReturnResult == null)
          {
            throw new Exception("Failed to Fetch Intra Return Items");
          }
          if (intraReturnResult?.AvailableItemsForIntraReturn?.Count > 0)
          {
            await App.Current.NavigateTo(new IntraReturnConfirmationPage(intraReturnResult, warehouse));
          }
          else
          {
            // A missing or empty item list only shows this alert, and the page stays open.
            await UserDialogs.Instance.AlertAsync("No items found In Intra Return zone");
          }
        }
        catch (Exception ex)
        {
          await UserDialogs.Instance.AlertAsync(ex.Message.ExtractErrorMessage(), "Error");
        }
      });
    }

    public string ShipmentTag { get; set; }

    public ICommand IntraReturnCommand { get; }
  }
}
