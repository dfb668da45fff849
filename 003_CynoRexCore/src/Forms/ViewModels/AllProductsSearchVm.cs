/*
 * Searches one warehouse's product variants by name and opens an add-product page for the chosen
 * result. SearchCommand sends SearchQuery and the warehouse id to the product name search
 * endpoint, sets IsSearching around the request and stores the reply in SearchResults. Setting
 * SelectedProduct to a non-null value navigates to AddProductToReturnResiduePage and then clears
 * the selection. Each setter ignores unchanged values and raises PropertyChanged through
 * PropertyChangedNotificationInterceptor.Intercept, which invokes the raising action right away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Egg.Forms.Shared.Net;
using Egg.Forms.Shared.ViewModels;
using CynoRex.Core.Annotations;
using CynoRex.Core.Pages;
using Egg.Shared.Domain.Fulfillment;
using Egg.Wire.Domain.Catalog;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    public class AllProductsSearchVm : BaseVm, INotifyPropertyChanged
    {
        public AllProductsSearchVm(WarehouseDtoForWhOps warehouse)
        {
            // Stored before the command exists, since every search puts this warehouse's Id into
            // the query.
            _warehouse = warehouse;
            Reset();
            SearchCommand = new Command(async () => {
                try
                {
                    // An empty or null query clears the list without a server call, so erasing the
                    // search text empties the results.
                    if (string.IsNullOrEmpty(SearchQuery))
                    {
                        SearchResults = null;
                        return;
                    }
                    IsSearching = true;
                    var results = await App.Current.ApiRequester.GetWithLoadingAndRetryDialog
                    <List<ProductVariantDto>>(App.Current.State.EggFarmClient,
                        null,
                        new ApiPathBuilder("/api/WarehouseOps/ProductNameSearch")
                            .WithQueryParameter("warehouseId", _warehouse.Id)
                            .WithQueryParameter("query", SearchQuery).ToString());
                    IsSearching = false;
                    // A null reply leaves the previous results shown; IsSearching has already been
                    // reset above.
                    if (results == null)
                    {
                        return;
                    }
                    SearchResults = results.ToList();
                }
                catch (OperationCanceledException)
                {
                    // A cancelled request only clears the busy flag and shows no message.
                    IsSearching = false;
                }
                catch (WebException)
                {
                    IsSearching = false;
                    UserDialogs.Instance.Toast("Server Communication Error. Try Again");
                }
            });
        }

        public ProductVariantDto SelectedProduct
        {
            get => _selectedProduct;
            set
            {
                if (Equals(_selectedProduct, value))
                {
                    return;
                }
                _selectedProduct = value;
                // OnSelectedProductChanged is async void and returns at its first await, so the
                // notification below is raised before navigation finishes. Its later reset to null
                // re-enters this setter, and its null check stops further navigation.
                OnSelectedProductChanged(); //show add product page when selected
                OnPropertyChanged(nameof(SelectedProduct));
            }
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                // Ordinal comparison, so "abc" to "ABC" counts as a change and raises a
                // notification.
                if (string.Equals(_searchQuery, value, StringComparison.Ordinal))
                {
                    return;
                }
                _searchQuery = value;
                OnPropertyChanged(nameof(SearchQuery));
            }
        }

        public bool IsSearching
        {
            get => _isSearching;
            set
            {
                if (_isSearching == value)
                {
                    return;
                }
                _isSearching = value;
                OnPropertyChanged(nameof(IsSearching));
            }
        }

        public IList<ProductVariantDto> SearchResults
        {
            get => _searchResults;
            set
            {
                // List<T> does not override Equals, so a new list with identical items still
                // counts as a change and raises a notification.
                if (Equals(SearchResults, value))
                {
                    return;
                }
                _searchResults = value;
                OnPropertyChanged(nameof(SearchResults));
            }
        }

        public Command SearchCommand { get; }

        private void Reset()
        {
            // Goes through the setters, so the fields hold "" and null even before any listener
            // subscribes.
            SearchQuery = "";
            SearchResults = null;
        }

        private ProductVariantDto _selectedProduct;
        private string _searchQuery;
        private bool _isSearching;
        private IList<ProductVariantDto> _searchResults;
        private readonly WarehouseDtoForWhOps _warehouse;
        
        [UsedImplicitly]
        private async void OnSelectedProductChanged()
        {
            if (SelectedProduct == null)
            {
                return;
            }
            await App.Current.NavigateTo(new AddProductToReturnResiduePage(_warehouse, SelectedProduct.ProductVariantId));
            // Clearing after navigation lets the same product be picked again; otherwise the
            // setter would ignore an equal value.
            SelectedProduct = null;
        }

        #region " ** Property Weaving ** "

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The event is raised only if Intercept calls the supplied action.
            PropertyChangedNotificationInterceptor.Intercept(this, () => RaisePropertyChanged(propertyName), propertyName);
        }

        #endregion

    }
}
