/*
 * Xamarin.Forms page that builds its view model from a warehouse and optional shipment tag, binds
 * to it, then loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;

namespace CynoRex.Core.Pages.Content {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScanIntraReceiveItemsWithStaticActionPage : ContentPage {

		readonly ScanIntraReceiveItemsWithStaticActionVm _vm;

		public ScanIntraReceiveItemsWithStaticActionPage (WarehouseDtoForWhOps warehouse, string shipmentTag = null) {
			// The binding context is set before InitializeComponent, so bindings declared in the
			// XAML attach to this view model as they are created.
			BindingContext = _vm = new ScanIntraReceiveItemsWithStaticActionVm (warehouse, shipmentTag);

			this.InitializeComponent ();

		}
	}
}
