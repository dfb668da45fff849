/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeePerformanceView : ContentView
    {
        public EmployeePerformanceView()
        {
            // Builds the XAML-declared children, so it must run before any of them is used.
            InitializeComponent();
        }
    }
}
