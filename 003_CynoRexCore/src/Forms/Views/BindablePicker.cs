/*
 * Turns a property name set from XAML into the Picker's ItemDisplayBinding, so each item shows
 * that property.
 */
using Xamarin.Forms;

namespace CynoRex.Core.Forms.Views
{
    /// <summary>
    /// A Picker whose items show the property DisplayMemberPath names.
    /// </summary>
    public class BindablePicker : Picker
    {
        /// <summary>
        /// A null path clears ItemDisplayBinding, and items go back to the Picker's default
        /// display.
        /// </summary>
        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(BindablePicker),
                propertyChanged: (bindable, _, path) =>
                    ((Picker) bindable).ItemDisplayBinding = path == null ? null : new Binding((string) path));

        public string DisplayMemberPath
        {
            get => (string) GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }
    }
}
