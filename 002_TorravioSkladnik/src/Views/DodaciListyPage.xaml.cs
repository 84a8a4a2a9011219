using System;
using Xamarin.Forms;
using Torravio.Skladnik.ViewModels;

namespace Torravio.Skladnik.Views
{
    /// <summary>
    /// Stránka pro práci s příkazy na výdej. Lze aktualizovat a zobrazovat detaily příkazu pro dodací listy.
    /// </summary>
    public partial class DodaciListyPage : ContentPage
    {
        public DodaciListyPage()
        {
            InitializeComponent();
            BindingContext = new DodaciListyModel();
        }

        /// <summary>
        /// Reloads the list every time the page is shown, including on return to it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is DodaciListyModel model)
            {
                // Async void has no caller to catch errors, so load failures are shown in the
                // popup instead.
                try
                {
                    await model.UpdateItemsAsync();
                }
                catch (Exception exception)
                {
                    model.ShowDialog(exception.Message);
                }
            }
        }

        void Button_Clicked(object sender, EventArgs e)
        {
        }
    }
}
