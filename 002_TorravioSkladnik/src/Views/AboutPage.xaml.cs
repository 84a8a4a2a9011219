/*
 * Code-behind for a XAML-compiled page that builds its layout and then binds it to a new
 * NastaveniModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torravio.Skladnik.ViewModels;

namespace Torravio.Skladnik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            BindingContext = new NastaveniModel();
        }
    }
}
