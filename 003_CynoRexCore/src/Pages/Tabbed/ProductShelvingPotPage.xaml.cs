/*
 * Sets up a two-tab shelving screen for one warehouse, giving each tab its own ShelvingVm, one for
 * the transfer zone and one for the unpacked zone.
 */
using CynoRex.Core.Forms.ViewModels;
using CynoRex.Core.Pages.Content;
using Egg.Shared.Domain.Fulfillment;
using Egg.Shared.Domain.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Tabbed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductShelvingPotPage : TabbedPage
    {
        public ProductShelvingPotPage(WarehouseDtoForWhOps warehouse )
        {

            // The XAML load creates the named child pages, so they stay null until this call.
            InitializeComponent();

            Title = "Product Shelving";

            TransferZonePage.Warehouse= warehouse;
            // The same ShelvingVm instance becomes both the page's Vm and its binding target.
            TransferZonePage.BindingContext = TransferZonePage.Vm = new ShelvingVm(warehouse, ThingState.InTransferZoneReadyForShelving);

            UnpackedZonePage.Warehouse = warehouse;
            // The two unpacked-zone states are combined with bitwise OR, so this tab covers items
            // with or without a shelf assignment.
            UnpackedZonePage.BindingContext = UnpackedZonePage.Vm = new ShelvingVm(warehouse, ThingState.InUnpackedZoneWithShelfAssignment | ThingState.InUnpackedZoneWithNoShelfAssigned);
        }
    }
}
