/*
 * Xamarin.Forms page that lists cross-docked items, built either from one cross-docked item or
 * from a sending and recipient warehouse pair with an action and entity type. Each constructor
 * sets the view model as the binding context before InitializeComponent. Page lifecycle and UI
 * events are all passed to that view model.
 */
using Egg.Shared.Domain.Fulfillment;
using CynoRex.Core.Forms.ViewModels;
using Egg.Wire.Domain.Fulfillment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CynoRex.Core.Pages.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrossDockedEntityItemsPage : ContentPage
    {
        private readonly CrossDockedItemDto _crossDockedItem;
        public CrossDockedEntityItemsVm Vm;
        private readonly CrossDockEntityType _crossDockEntityType;
        private readonly CrossDockAction _crossDockAction;
        private readonly WarehouseDtoForWhOps _sendingWarehouse;
        private readonly WarehouseDtoForWhOps _recipientWarehouse;

        /// <summary>
        /// Sets no view model or binding context, while the lifecycle methods and handlers below
        /// call Vm directly.
        /// </summary>
        public CrossDockedEntityItemsPage()
        {
            InitializeComponent();
        }

        public CrossDockedEntityItemsPage(CrossDockedItemDto crossDockedItem)
        {
            _crossDockedItem = crossDockedItem;
            // In this path the action and both warehouses keep their default values.
            _crossDockEntityType = crossDockedItem.CrossDockEntity.EntityType;

            BindingContext = Vm = new CrossDockedEntityItemsVm(_crossDockedItem);
            Title = _crossDockedItem.VendorName;

            InitializeComponent();
        }

        public CrossDockedEntityItemsPage(
            WarehouseDtoForWhOps sendingWarehouse,
            WarehouseDtoForWhOps recipientWarehouse,
            CrossDockAction crossDockAction,
            CrossDockEntityType crossDockEntityType
        )
        {
            _crossDockAction = crossDockAction;
            _crossDockEntityType = crossDockEntityType;
            _sendingWarehouse = sendingWarehouse;
            _recipientWarehouse = recipientWarehouse;

            BindingContext = Vm = new CrossDockedEntityItemsVm(
                _sendingWarehouse,
                _recipientWarehouse,
                _crossDockEntityType,
                _crossDockAction
            );

            // Enum values are formatted by name into the title.
            Title = $"Cross Dock {_crossDockAction} - {_crossDockEntityType}";

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reset runs on every appearance, including when the user comes back from a page
            // pushed on top, after OnDisappearing cleared the data.
            await Vm.Reset();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing here means the next OnAppearing reloads from scratch rather than showing
            // stale items.
            Vm.Clear();
        }

        protected async void OnSearch(object sender, System.EventArgs e)
        {
            await Vm.Search();
        }

        protected async void OnSelect(object sender, SelectedItemChangedEventArgs e)
        {
            // The whole event args are forwarded, so the view model reads the selected item
            // itself.
            await Vm.OnSelectedItemChanged(e);
        }
    }
}
