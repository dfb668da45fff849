/*
 * Shows one product variant's quantity within a shelf audit task: the constructor binds a view
 * model built from the task and variant, and each appearance asks it to load the variant's system
 * shelf quantity.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelfAuditProductQuantityPage : ContentPage
    {
        public ShelfAuditProductQuantityVm ShelfAuditProductQuantityVm;

        public ShelfAuditProductQuantityPage(ShelfAuditTaskDto shelfAuditTaskDto, ProductVariantDto productVariantDto)
        {
            InitializeComponent();

            // Keeping the same instance in the field lets OnAppearing call it without casting
            // BindingContext.
            BindingContext = ShelfAuditProductQuantityVm = new ShelfAuditProductQuantityVm(shelfAuditTaskDto, productVariantDto);

            // A null shelf name yields an empty title.
            Title = shelfAuditTaskDto.ShelfName ?? "";
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning to the page reloads the quantity.
            await ShelfAuditProductQuantityVm.SetProductVariantSystemShelfQuantityForAuditTask();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
