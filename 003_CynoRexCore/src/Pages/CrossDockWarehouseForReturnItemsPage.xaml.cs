/*
 * A Xamarin.Forms page for cross-dock dispatch or receive of return items at one warehouse. The
 * constructor builds and binds a view model from the warehouse and action, and titles the page by
 * action. Appearing resets that view model, disappearing clears it, and search events go to it.
 */
using System;

using Xamarin.Forms;

using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;

using CynoRex.Core.Forms.ViewModels;

namespace CynoRex.Core.Pages {
  public partial class CrossDockWarehouseForReturnItemsPage {
    private readonly WarehouseDtoForWhOps _warehouse;
    private readonly CrossDockAction _crossDockAction;
    public CrossDockWarehouseForReturnItemsVm Vm;

    public CrossDockWarehouseForReturnItemsPage() { InitializeComponent(); }
    public CrossDockWarehouseForReturnItemsPage(CrossDockAction CrossDockAction, WarehouseDtoForWhOps warehouse) {
      InitializeComponent();
      _crossDockAction = CrossDockAction;
      _warehouse = warehouse;
      BindingContext = Vm = new CrossDockWarehouseForReturnItemsVm(
        _warehouse
        , _crossDockAction);
      // Any action other than Dispatch or Receive throws here, after the view model is already
      // bound.
      Title = _crossDockAction switch {
        CrossDockAction.Dispatch => "Cross Dock Dispatch",
        CrossDockAction.Receive => "Cross Dock Receive",
        _ => throw new InvalidOperationException("Invalid use of CrossdockWarehouseOpsPage")
      };
    }
    
    /// <summary>
    /// Reset runs on every appearance, paired with Clear on disappearing, so each visit starts
    /// fresh.
    /// </summary>
    protected override async void OnAppearing() {
      base.OnAppearing();
      await Vm.Reset();
    }
    protected override void OnDisappearing() { base.OnDisappearing(); Vm.Clear(); }

    protected async void OnSearch(object sender, EventArgs e) => await Vm.Search();
  }
}
