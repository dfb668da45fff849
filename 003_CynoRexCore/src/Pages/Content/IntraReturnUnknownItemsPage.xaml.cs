/*
 * Builds a Xamarin.Forms page whose view model is made from a warehouse, a shipment tag and an
 * array of slots, then loads the XAML layout.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Pages.Content
{
    public partial class IntraReturnUnknownItemsPage : ContentPage
    {
        private readonly IntraReturnUnknownItemsVm _vm;

        public IntraReturnUnknownItemsPage(
            WarehouseDtoForWhOps warehouse,
            string shipmentTag,
            SkuSlotDtoForWhOps[] items
        )
        {
            // The view model is set as the binding context before InitializeComponent, so the XAML
            // bindings resolve against it as soon as the controls are created.
            BindingContext = _vm = new IntraReturnUnknownItemsVm(
                warehouse,
                shipmentTag,
                items
            );
            
            InitializeComponent();
        }
    }
}
