/*
 * When the page appears, a background task reads the saved worker id, warehouse id, base URL and
 * printer name from preferences. It then tries to configure the wmsRizenySklad service with them.
 * On success it navigates to ItemsPage; if a required setting is missing or configuration fails,
 * it navigates to AboutPage.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Skladnik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Task.Run(async () =>
            {
                var wms = DependencyService.Get<Alvilia.Sklad.Core.wmsRizenySklad>();
                int skladnikOid = Xamarin.Essentials.Preferences.Get("skladnikOid", 0);
                int skladOid = Xamarin.Essentials.Preferences.Get("skladOid", 0);
                string baseUrl = Xamarin.Essentials.Preferences.Get("baseUrl", null);
                string printerName = Xamarin.Essentials.Preferences.Get("printerName", null);

                // A zero id or a null base URL counts as unconfigured, while a null printer name
                // is still allowed.
                bool goToAbout = skladnikOid == 0 || skladOid == 0 || baseUrl == null;
                if (!goToAbout)
                {
                    // Nastav runs only when all three required values exist, and a false result
                    // also sends the user to AboutPage.
                    goToAbout = !await wms.Nastav(skladOid, skladnikOid, baseUrl, printerName, true);
                }

                if (goToAbout)
                {
                    // Shell navigation is posted to the UI thread because this code runs on a
                    // thread-pool thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await AppShell.GoToAsync("//AboutPage");
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await AppShell.GoToAsync("//ItemsPage");
                    });
                }
            });
        }
    }
}
