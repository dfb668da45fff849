/*
 * Shows a shelf audit discrepancy for one product variant, built from an audit task, the variant
 * and the observed and system quantities, which all go to a view model that backs the page's
 * bindings.
 */
using CynoRex.Core.Forms.ViewModels;
using Egg.Wire.Domain.Catalog;
using Egg.Wire.Domain.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelfAuditDiscrepancyPage : ContentPage
    {
        public ShelfAuditDiscrepancyVm ShelfAuditDiscrepancyVm;

        public ShelfAuditDiscrepancyPage(ShelfAuditTaskDto shelfAuditTaskDto, ProductVariantDto productVariantDto, int observedQuantity, int systemQuantity)
        {
            InitializeComponent();
            // The same view model instance is both the binding context and the public field, so
            // callers reading the field see the state the bindings show.
            BindingContext = ShelfAuditDiscrepancyVm = new ShelfAuditDiscrepancyVm(shelfAuditTaskDto, productVariantDto, observedQuantity, systemQuantity);
            // A null shelf name gives an empty title.
            Title = shelfAuditTaskDto.ShelfName ?? "";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
