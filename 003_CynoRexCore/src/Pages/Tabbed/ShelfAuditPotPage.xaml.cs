/*
 * Builds the "Audit Tasks" page with two shelf-audit tabs for one warehouse: one tab filters to
 * non-perishable tasks and the other to perishable tasks.
 */
using Egg.Grocery.Shared.Inventory;
using CynoRex.Core.Forms.ViewModels;
using Egg.Shared.Domain.Fulfillment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Tabbed
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShelfAuditPotPage : TabbedPage
	{
		public ShelfAuditPotPage(WarehouseDtoForWhOps warehouse)
		{
			InitializeComponent();
			Title = "Audit Tasks";
			// Each tab gets its own view model, used both as its binding context and as its
			// ShelfAuditVm.
			NonPerishableShelfAuditPage.BindingContext = NonPerishableShelfAuditPage.ShelfAuditVm = new ShelfAuditVm(warehouse, ShelfAuditTaskFilterType.NonPerishable);
			PerishableShelfAuditPage.BindingContext = PerishableShelfAuditPage.ShelfAuditVm = new ShelfAuditVm(warehouse, ShelfAuditTaskFilterType.Perishable);
		}
	}
}
