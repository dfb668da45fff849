/*
 * Xamarin.Forms page that builds its view model from a warehouse, a complaint audit product and a
 * selected shelf, binds the page to it, and titles itself from the complaint type.
 */
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Complaint;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplaintAuditProductActionPage : ContentPage
    {
        public ComplaintAuditProductActionVm ComplaintAuditProductActionVm;

        public ComplaintAuditProductActionPage(WarehouseDtoForWhOps warehouse, ComplaintAuditProductDto complaintAuditProductDto, ShelfDisplay selectedShelf)
        {
            InitializeComponent();

            // One instance serves as both binding context and public field, so callers reach the
            // same state the XAML binds to.
            BindingContext = ComplaintAuditProductActionVm = new ComplaintAuditProductActionVm(warehouse, complaintAuditProductDto, selectedShelf);
            Title = $"{complaintAuditProductDto.ComplaintType.ToString().ToSpaceDelimitedString()}";
        }
    }
}
