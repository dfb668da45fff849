/*
 * Confirmation page for an intra return: the constructor builds an IntraReturnVm from the return
 * and warehouse, makes it the binding context, and OnAppearing passes each appearance on to it.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Fulfillment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntraReturnConfirmationPage : ContentPage {
        public IntraReturnVm Vm;

        public IntraReturnConfirmationPage(
            IntraReturnDto intraReturnDto,
            WarehouseDtoForWhOps warehouse) {
            InitializeComponent();
            Title = "Intra Return";
            // One instance serves as both the binding context and Vm, so OnAppearing reaches the
            // same view model the page is bound to.
            BindingContext = Vm = new IntraReturnVm(intraReturnDto, warehouse);
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            Vm.OnAppearing();
        }
    }
}
