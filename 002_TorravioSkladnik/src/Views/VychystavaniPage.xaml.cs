/*
 * Xamarin.Forms page that binds its XAML to a new PredpohybyViewModel and passes each appearance
 * of the page on to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torravio.Skladnik.ViewModels;

namespace Torravio.Skladnik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VychystavaniPage : ContentPage
    {
        PredpohybyViewModel _viewModel;

        public VychystavaniPage()
        {
            InitializeComponent();

            // The one instance is both the binding source and the object OnAppearing calls.
            BindingContext = _viewModel = new PredpohybyViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.OnAppearing();
        }
    }
}
