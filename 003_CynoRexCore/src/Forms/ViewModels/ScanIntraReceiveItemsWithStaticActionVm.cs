/*
 * Backs a scan screen that receives a shipment by tag and then offers to hand off whatever sits in
 * the intra-return zone. The constructor builds its own FarmRequests client from app-wide state
 * and keeps the warehouse in the command's closure. ShipmentTag is read only when the command
 * runs, so a bound entry can change it after construction. Receive runs first, and the return
 * lookup runs only after receive has returned a result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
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
  public class ScanIntraReceiveItemsWithStaticActionVm
  {
    private readonly FarmRequests _farmRequests;

    public ScanIntraReceiveItemsWithStaticActionVm(WarehouseDtoForWhOps warehouse, string shipmentTag)
    {
      ShipmentTag = shipmentTag;
      _farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);
      IntraReceiveCommand = new Command(async () =>
      {
        // A blank tag stops here, before any request is sent.
        if (ShipmentTag.IsBlank())
        {
          await UserDialogs.Instance.AlertAsync("No input detected!");
          return;
        }
        try
        {
          var intraReceiveResult = await _farmRequests.PerformIntraReceive(ShipmentTag, warehouse);
          // A null receive result ends the command silently, with no return lookup, no alert and
          // no navigation.
          if (intraReceiveResult != null)
          {
            var intraReturnResult = await _farmRequests.PrepareIntraReturn(ShipmentTag, warehouse);
            // The test counts item lines, but the prompt shows the sum of their quantities, so
            // lines of 3 and 2 read as 5 items. With no items found, the page stays open and no
            // message is shown.
            if (intraReturnResult?.AvailableItemsForIntraReturn?.Count > 0)
            {
              var confirmToDeliverBackToCdbd = await UserDialogs.Instance.ConfirmAsync(
                $"{intraReturnResult.AvailableItemsForIntraReturn.Sum(i => i.Quantity)} items found in Intra Return Zone.\n"
                +
                $"Do you want to assign these to CDBD {intraReturnResult.ReturnByEmployeeBadgeId} for Return?",
                "Intra Return", "Yes", "No");
              if (confirmToDeliverBackToCdbd)
              {
                await App.Current.NavigateTo(new IntraReturnConfirmationPage(intraReturnResult, warehouse));
              }
              else
              {
                // Declining closes this page rather than leaving it on the stack.
                await App.Current.PopPage();
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Failures from either request or from navigation all end up in this one alert.
          await UserDialogs.Instance.AlertAsync(ex.Message.ExtractErrorMessage(), "Error");
        }
      });
    }

    public string ShipmentTag { get; set; }

    public ICommand IntraReceiveCommand { get; }
  }
}
