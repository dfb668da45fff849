/*
 * Lets the user mark each warehouse as sorted, then reports the export sorting action for the view
 * model's things to the farm API. The report button is enabled only while every warehouse toggle
 * is on, and the click handler checks write access and the toggles again before sending. A direct
 * "completed" reply closes the page, and any other non-blank reply is treated as a batch id and
 * polled. The warehouse distribution is reloaded whenever the page appears and after an API error.
 */
using CynoRex.Core.Requests;
using Egg.Wire.Domain.Fulfillment;
using System;
using System.Linq;
using Egg.Wire.ErrorCode;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Egg.Forms.Shared.Extensions;
using CynoRex.Core.Forms.ViewModels;

namespace CynoRex.Core.Pages
{
	public partial class ExportSortingPage : ContentPage
	{
		private readonly ExportSortingVm _vm;
		private readonly FarmRequests _farmRequests;

		public ExportSortingPage(ExportSortingVm vm)
		{
			BindingContext = _vm = vm;
			_farmRequests = new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

			InitializeComponent();

			// A tap only clears the selection, so no row stays highlighted.
			warehouseListView.ItemTapped += (sender, e) =>
			{
				if (e.Item == null)
				{
					return;
				}

				((ListView)sender).SelectedItem = null;
			};

			// Starts disabled until Handle_Toggled sees every warehouse toggled on.
			ReportButton.IsEnabled = false;
			ReportButton.Clicked += async (a, b) =>
			{
				if(!App.Current.State.CanWriteData)
				{
					await UserDialogs.Instance.AlertAsync("You don't have write access.", "Error");
					return;
				}

				// Checked again at click time, as well as in Handle_Toggled.
				if (vm.WarehousesAndHomoThings.Any(w => !w.Item2.Toggle))
				{

					await UserDialogs.Instance.AlertAsync("All Warehouses Must Be Marked As Sorted Before Reporting", "Sort Everything!");
					return;
				}

				var thingsToReport = _vm.GetThingsToReportForSorting();

				var dto = new SortingOpsActionDto {Things = thingsToReport};

				UserDialogs.Instance.ShowLoading("Reporting Action For Things...");

				try
				{
					var result = await _farmRequests.PerformSortingActionOnExportItems(dto);
					if (result == "completed")
					{
						UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
						UserDialogs.Instance.HideLoading();
						await App.Current.PopPage();
						return;
					}

					if (!string.IsNullOrWhiteSpace(result))
					{
						// The reply is used as a batch id: one minute's wait, then up to ten
						// status checks a minute apart, so about eleven minutes at most before the
						// failure toast.
						await System.Threading.Tasks.Task.Delay(System.TimeSpan.FromMinutes(1));
						for (int i = 0; i < 10; i++)
						{
							var status = (await _farmRequests.GetHangfireBatchStatus(result)).ToLower();
							if (status == "succeeded")
							{
								UserDialogs.Instance.Toast("Reported", TimeSpan.FromSeconds(1));
								UserDialogs.Instance.HideLoading();
								await App.Current.PopPage();
								return;
							}
							// For the batch status, "completed" counts as a failure, unlike the
							// direct reply above.
							if (status == "completed")
							{
								UserDialogs.Instance.Toast("Error Reporting Export Sorting For Large Number Of Items. Contact Tech", TimeSpan.FromSeconds(1));
								UserDialogs.Instance.HideLoading();
								await App.Current.PopPage();
								return;
							}
							UserDialogs.Instance.ShowLoading("Still Sorting...");
							await System.Threading.Tasks.Task.Delay(System.TimeSpan.FromMinutes(1));
						}

						UserDialogs.Instance.Toast("Error Reporting Export Sorting For Large Number Of Items. Contact Tech", TimeSpan.FromSeconds(1));
						UserDialogs.Instance.HideLoading();
						await App.Current.PopPage();
						return;
					}
					UserDialogs.Instance.Toast("Error Calling Export Sorting Api. Try Again", TimeSpan.FromSeconds(1));
					UserDialogs.Instance.HideLoading();
					await App.Current.PopPage();
					return;
				}
				catch (ErrorCodeException e)
				{
					// A quantity conflict gets a fixed message, and the page stays open and
					// reloads its distribution so current quantities show.
					var message = e.ErrorCode.Equals(WarehouseOpsErrorCode.CantPerformActionDueToCurrentQty) ? "Sorting Quantities Changed. Screen Will Reload" : e.Message.ExtractErrorMessage();
					await UserDialogs.Instance.AlertAsync(message, "Error");
					UserDialogs.Instance.HideLoading();
					await _vm.SetupWarehouseDistribution();
				}

				UserDialogs.Instance.HideLoading();
			};
		}

		private void Handle_Toggled(object sender, ToggledEventArgs e)
		{
		    // Recomputed from all toggles on every change, so turning one off disables reporting
		    // again.
		    ReportButton.IsEnabled = _vm.WarehousesAndHomoThings.All(w => w.Item2.Toggle);
        }

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// Runs on every appearance, so returning to the page refreshes the warehouse data.
			await _vm.SetupWarehouseDistribution();
		}
	}
}
