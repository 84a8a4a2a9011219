/*
 * Loads four settings from device preferences when the model is created and, through the Save
 * command, writes them back under the same keys before navigating to the loading page.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Torravio.Skladnik.ViewModels
{
    public partial class NastaveniModel : ObservableObject
    {
        /// <summary>
        /// Each marked field gets a generated property with change notification, so the code uses
        /// the capitalized names.
        /// </summary>
        [ObservableProperty]
        private string title;
        [ObservableProperty]
        private int skladnikOid;
        [ObservableProperty]
        public int skladOid;
        [ObservableProperty]
        private string printerName;
        [ObservableProperty]
        private string baseUrl;


        public NastaveniModel()
        {
            Title = "Nastavení";
            // Missing keys fall back to 0 or an empty string.
            SkladnikOid = Preferences.Get("skladnikOid", 0);
            PrinterName = Preferences.Get("printerName", "");
            SkladOid = Preferences.Get("skladOid", 0);
            BaseUrl = Preferences.Get("baseUrl", "");
        }


        /// <summary>
        /// Generates a SaveCommand for binding.
        /// </summary>
        [RelayCommand]
        public async void Save()
        {
            Preferences.Set("skladnikOid", SkladnikOid);
            Preferences.Set("printerName", PrinterName);
            Preferences.Set("skladOid", SkladOid);
            Preferences.Set("baseUrl", BaseUrl);

            // The "///" prefix makes this an absolute Shell route.
            await AppShell.GoToAsync("///LoadingPage");
        }
    }
}
