/*
 * Displays one shelf audit task through a view model that serves as binding context. Each
 * appearance refreshes that view model and each disappearance clears it.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Wire.Domain.Inventory;
using Egg.Grocery.Shared.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelfAuditProductPage
    {
        public ShelfAuditProductVm ShelfAuditProductVm;

        public ShelfAuditProductPage(ShelfAuditTaskDto shelfAuditTaskDto)
        {
            InitializeComponent();
            // The field and the binding context share one instance, so the lifecycle handlers act
            // on the bound data.
            BindingContext = ShelfAuditProductVm = new ShelfAuditProductVm(shelfAuditTaskDto);

            // For a flagged audit the title becomes shelf name, " : Flagged ", then the flagging
            // type; otherwise it is just the shelf name.
            string flaggedString = shelfAuditTaskDto.AuditType == AuditType.Flagged
                ? $" : Flagged {shelfAuditTaskDto.FlaggingType}"
                : "";

            Title = $"{shelfAuditTaskDto.ShelfName}{flaggedString}";
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ShelfAuditProductVm.Refresh();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ShelfAuditProductVm.Clear();
        }
    }
}
