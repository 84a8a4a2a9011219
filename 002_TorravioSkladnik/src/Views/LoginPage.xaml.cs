/*
 * The login page's XAML bindings resolve against a new LoginViewModel, which is created for each
 * page instance after InitializeComponent loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Torravio.Skladnik.ViewModels;

namespace Torravio.Skladnik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = new LoginViewModel();
        }
    }
}
