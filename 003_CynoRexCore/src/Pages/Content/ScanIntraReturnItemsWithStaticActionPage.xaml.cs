/*
 * Builds a scanning page bound to a view model made from a warehouse and an optional shipment tag,
 * then loads the XAML layout.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;

namespace CynoRex.Core.Pages.Content
{
    public partial class ScanIntraReturnItemsWithStaticActionPage : ContentPage
    {
        private readonly ScanIntraReturnItemsWithStaticActionVm _vm;

        /// <summary>
        /// shipmentTag defaults to null and is passed to the view model unchanged, so callers may
        /// leave it out.
        /// </summary>
        public ScanIntraReturnItemsWithStaticActionPage(
            WarehouseDtoForWhOps warehouse,
            string shipmentTag = null
        )
        {
            BindingContext = _vm = new ScanIntraReturnItemsWithStaticActionVm(
                warehouse,
                shipmentTag
            );
            
            InitializeComponent();
        }
    }
}
