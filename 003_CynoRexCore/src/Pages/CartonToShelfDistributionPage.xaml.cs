/*
 * Shows a Xamarin.Forms page bound to a caller-supplied view model, and awaits that view model's
 * Reset each time the page appears.
 */
using CynoRex.Core.Forms.ViewModels;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartonToShelfDistributionPage
    {
        public readonly CartonToShelfDistributionVm Vm;

        public CartonToShelfDistributionPage(CartonToShelfDistributionVm vm)
        {
            // The context is set before InitializeComponent, so XAML bindings resolve against the
            // view model as they are created.
            BindingContext = Vm = vm;
            InitializeComponent();

            Title = "Shelves For Cartons";
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including when navigating back to this page.
            await Vm.Reset();
        }
    }
}
