/*
 * Xamarin.Forms page that uses the injected view model as its binding context and calls its Reset
 * each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CynoRex.Core.Forms.ViewModels;

namespace CynoRex.Core.Pages.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockItemOpsPage : ContentPage
    {
        public StockItemOpsVm Vm { get; }

        public StockItemOpsPage(StockItemOpsVm vm)
        {
            InitializeComponent();
            // XAML bindings and OnAppearing share this one view model instance.
            BindingContext = Vm = vm;
            Title = "Audit Item";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including returns to the page, not just the first.
            Vm.Reset();
        }
    }
}
