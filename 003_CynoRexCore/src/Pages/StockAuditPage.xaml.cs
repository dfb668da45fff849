/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using CynoRex.Core.Forms.Converters;
using CynoRex.Core.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockAuditPage : ContentPage
    {
        public StockAuditPage()
        {
            // Creates the XAML-declared controls; named elements stay null until this call.
            InitializeComponent();
        }
	}
}
