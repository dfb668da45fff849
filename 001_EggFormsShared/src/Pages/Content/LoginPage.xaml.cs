/*
 * Shows the login form, its bindings resolved against the LoginVm passed to the constructor.
 */
using Egg.Forms.Shared.ViewModels;
using Xamarin.Forms;

namespace Egg.Forms.Shared.Pages.Content
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage(LoginVm vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }
    }
}
