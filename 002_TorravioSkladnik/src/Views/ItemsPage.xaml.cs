/*
 * Code-behind that keeps one ItemsViewModel as both BindingContext and a field, so it can pass the
 * page's appearing event on to that model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torravio.Skladnik.ViewModels;

namespace Torravio.Skladnik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor before any appearing event, so OnAppearing never finds it
        /// null.
        /// </summary>
        ItemsViewModel _viewModel;

        public ItemsPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new ItemsViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnAppearing();
        }
    }
}
