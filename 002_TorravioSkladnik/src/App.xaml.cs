using Alvilia.Sklad.Core;
using Torravio.Skladnik.Services;
using Xamarin.Forms;

namespace Torravio.Skladnik
{
    /// <summary>
    /// Created by the platform head, which registers the device services (IBarcodeReaderService,
    /// IBeeping) in DependencyService.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            DependencyService.Register<wmsRizenySklad>();
            DependencyService.Register<IDataStore<wmsPrikazSkladu>, WMSDataStore>();

            MainPage = new AppShell();
        }
    }
}
