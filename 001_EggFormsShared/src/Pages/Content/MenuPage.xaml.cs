/*
 * Code-behind for a menu list bound to a MenuVm. Each time the page appears, it awaits the view
 * model's Reset, then copies its Title and runs the optional onAppearing callback. Optional
 * toolbar items are added during construction, and the optional back callback runs before the
 * default back handling.
 */
using System;
using System.Collections.Generic;
using Egg.Forms.Shared.DataModels;
using Egg.Forms.Shared.ViewModels;
using Xamarin.Forms;

namespace Egg.Forms.Shared.Pages.Content
{
    public partial class MenuPage : ContentPage
    {
        private readonly MenuVm _vm;
        private readonly Action _onAppearing;
        private readonly Action _backButtonPressedCallback;

        public MenuPage(
            MenuVm vm,
            IEnumerable<ToolbarItem> toolbarItems = null,
            Action onAppearing = null,
            Action backButtonPressedCallback = null
        )
        {
            _onAppearing = onAppearing;
            _backButtonPressedCallback = backButtonPressedCallback;

            // Creates the XAML elements, including ListView, before the binding context is set.
            InitializeComponent();

            BindingContext = _vm = vm;

            if (toolbarItems != null)
                foreach (var toolbarItem in toolbarItems)
                {
                    ToolbarItems.Add(toolbarItem);
                }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await _vm.Reset();

            // Read after Reset, so the title reflects the reset state.
            Title = _vm.Title;

            _onAppearing?.Invoke();
        }

        /// <summary>
        /// A tapped option runs its command; the row is not left selected.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView.SelectedItem = null;
            ((MenuDto) e.Item).TapCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            _backButtonPressedCallback?.Invoke();
            // The base result is returned, so the callback cannot cancel the back navigation.
            return base.OnBackButtonPressed();
        }
    }
}
