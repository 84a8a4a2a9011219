using Torravio.Skladnik.Services;
using Torravio.Skladnik.Views;
using Alvilia.Sklad.Core;
using System;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
    public class LoginViewModel : BaseViewModel<object>
    {
        public Command LoginCommand { get; }

        public LoginViewModel()
        {
            // No CanExecute is supplied, so login stays enabled while busy.
            LoginCommand = new Command(OnLoginClicked);
        }

        /// <summary>
        /// async void handler: navigation exceptions are not observed by any caller.
        /// </summary>
        private async void OnLoginClicked(object obj)
        {
            // Prefixing with `//` switches to a different navigation stack instead of pushing to the active one
            await AppShell.GoToAsync("//" + nameof(ItemsPage));
        }
    }


}
