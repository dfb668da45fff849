using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PropertyChanged;
using Xamarin.Forms;

namespace CynoRex.Core.Forms.ViewModels
{
    /// <summary>
    /// What a searchable, paged list shows besides its items.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public abstract class ListVm : BaseVm
    {
        public string SearchQuery { get; set; }
        public bool IsLoading { get; set; }
        public bool IsRefreshing { get; set; }
        public bool NoItemsToShow { get; set; }
        public Command RefreshCommand { get; set; }
        public bool IsPageable { get; set; }
        public bool ShowPagingBackButton { get; set; }
        public bool ShowPagingForwardButton { get; set; }
        public string PagingString { get; set; }
    }

    /// <summary>
    /// A list the server gives whole, narrowed by the search text and shown a page at a time.
    /// Its properties are ListVm's: the weaver takes no generic class with properties.
    /// </summary>
    public abstract class PagedListVm<T> : ListVm
    {
        /// <summary>Items a page; a list shown whole pages none.</summary>
        protected virtual int PageSize => 20;

        private List<T> _items = new();
        private List<T> _matchingItems = new();
        private int _pageIndex;

        protected PagedListVm()
        {
            RefreshCommand = new Command(async () =>
            {
                await Reset();
                IsRefreshing = false;
            });
        }

        /// <summary>The whole list from the server; null when the request gave nothing.</summary>
        protected abstract Task<IEnumerable<T>> Load();

        /// <summary>The text a search looks in.</summary>
        protected abstract string SearchableText(T item);

        /// <summary>Shows one page of the matching items.</summary>
        protected abstract void ShowPage(List<T> items);

        public async Task Reset()
        {
            IsLoading = true;
            SetItems(await Load());
            IsLoading = false;
        }

        public Task Search()
        {
            ShowFirstPage();
            return Task.CompletedTask;
        }

        public Task GoForward() => GoTo(_pageIndex + 1);

        public Task GoBack() => GoTo(_pageIndex - 1);

        public void Clear()
        {
            SearchQuery = null;
            SetItems(null);
        }

        protected void SetItems(IEnumerable<T> items)
        {
            _items = items?.ToList() ?? new List<T>();
            ShowFirstPage();
        }

        private void ShowFirstPage()
        {
            var query = SearchQuery?.Trim();
            _matchingItems = string.IsNullOrEmpty(query)
                ? _items
                : _items.Where(i => SearchableText(i)?.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            ShowPageAt(0);
        }

        private Task GoTo(int pageIndex)
        {
            if (pageIndex >= 0 && pageIndex < PageCount)
                ShowPageAt(pageIndex);
            return Task.CompletedTask;
        }

        private int PageCount => Math.Max(1, (int) Math.Ceiling(_matchingItems.Count / (double) PageSize));

        private void ShowPageAt(int pageIndex)
        {
            _pageIndex = pageIndex;
            IsPageable = PageCount > 1;
            ShowPagingBackButton = pageIndex > 0;
            ShowPagingForwardButton = pageIndex < PageCount - 1;
            PagingString = $"Page {pageIndex + 1} of {PageCount}";
            NoItemsToShow = _matchingItems.Count == 0;
            ShowPage(_matchingItems.Skip(pageIndex * PageSize).Take(PageSize).ToList());
        }
    }
}
