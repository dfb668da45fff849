/*
 * Xamarin.Forms page that passes its lifecycle and button events to a view model, refreshing it on
 * appearing, clearing it on disappearing, and forwarding forward and back taps.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShelfAuditPage : ContentPage
	{
		/// <summary>
		/// Must be assigned before the page appears, since the lifecycle and tap handlers call it
		/// without a null check.
		/// </summary>
		public Forms.ViewModels.ShelfAuditVm ShelfAuditVm;

		public ShelfAuditPage()
		{
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			await ShelfAuditVm.Refresh();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			ShelfAuditVm.Clear();
		}

		protected async void OnGoForward(object source, System.EventArgs e)
		{
			await ShelfAuditVm.GoForward();
		}

		protected async void OnGoBack(object source, System.EventArgs e)
		{
			await ShelfAuditVm.GoBack();
		}
	}
}
