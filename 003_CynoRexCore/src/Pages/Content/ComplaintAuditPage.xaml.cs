/*
 * Xamarin.Forms page that creates its own ComplaintAuditVm as binding context, reloads it through
 * Refresh each time the page appears and empties it through Clear when it disappears.
 */
using CynoRex.Core.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintAuditPage : ContentPage
    {
        public ComplaintAuditVm ComplaintAuditVm;

        public ComplaintAuditPage()
        {
            InitializeComponent();
            // One instance serves as both field and BindingContext, so the lifecycle calls act on
            // the object the XAML binds to.
            BindingContext = ComplaintAuditVm = new ComplaintAuditVm();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ComplaintAuditVm.Refresh();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ComplaintAuditVm.Clear();
        }
    }
}
