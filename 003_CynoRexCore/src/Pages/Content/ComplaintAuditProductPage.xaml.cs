/*
 * Shows one complaint audit product for a warehouse in a Xamarin Forms page whose view model
 * reloads its data each time the page appears and clears it when the page disappears.
 */
using System;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Complaint;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ComplaintAuditProductPage : ContentPage
	{
		public ComplaintAuditProductVm ComplaintAuditProductVm;

		public ComplaintAuditProductPage(WarehouseDtoForWhOps warehouse, ComplaintAuditProductDto selectdComplaintAuditProduct)
		{
			InitializeComponent();

			// The field and the binding context hold the same instance, so the lifecycle calls
			// below act on what the XAML binds to.
			BindingContext = ComplaintAuditProductVm = new ComplaintAuditProductVm(warehouse, selectdComplaintAuditProduct);

            // The title is the complaint type's name passed through ToSpaceDelimitedString.
            Title = selectdComplaintAuditProduct.ComplaintType.ToString().ToSpaceDelimitedString();
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ComplaintAuditProductVm.Refresh();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ComplaintAuditProductVm.Clear();
        }
    }
}
