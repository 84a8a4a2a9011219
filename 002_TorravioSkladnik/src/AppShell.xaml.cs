/*
 * Application shell that registers detail page routes, exposes colors and a camera-button flag
 * read from application resources, and wraps Shell navigation in a static guard. GoToAsync ignores
 * new requests while an earlier animated navigation is still awaiting. The menu item handler uses
 * it to jump to the absolute LoginPage route.
 */
using System;
using System.Threading.Tasks;
using Torravio.Skladnik.ViewModels;
using Torravio.Skladnik.Views;
using Xamarin.Forms;

namespace Torravio.Skladnik {
    
    
    public partial class AppShell : Shell {
        
        /// <summary>
        /// Shared by all callers; true only while a GoToAsync call awaits Shell navigation.
        /// </summary>
        private static bool navigating;
        
        public static Color PrimaryColor {
            get {
                return (Color)Application.Current.Resources["NavigationPrimary"];
            }
        }
        
        public static Color RedColor {
            get {
                return (Color)Application.Current.Resources["Red"];
            }
        }
        
        public static Color GreenColor {
            get {
                return (Color)Application.Current.Resources["Green"];
            }
        }
        
        public static Color OrangeColor {
            get {
                return (Color)Application.Current.Resources["Orange"];
            }
        }
        
        public static Color BlueColor {
            get {
                return (Color)Application.Current.Resources["Blue"];
            }
        }
        
        public static bool ShowCameraButton {
            get {
                return (bool)Application.Current.Resources["ShowCameraButton"];
            }
        }
        
        public static async Task GoToAsync(string route) {
            // A call made during navigation returns at once and is not queued, so its route is
            // dropped.
            if (navigating) {
                return;
            }
            try {
                navigating = true;
                await Shell.Current.GoToAsync(route, true);
                navigating = false;
            }
            catch (Exception) {
                // Navigation exceptions are swallowed; resetting the flag keeps later navigation
                // possible.
                navigating = false;
            }
        }
        
        public AppShell() {
            this.InitializeComponent();
            Routing.RegisterRoute("ItemDetailPage", typeof(ItemDetailPage));
            Routing.RegisterRoute("BaleniObjednavkyPAge", typeof(BaleniObjednavkyPAge));
            Routing.RegisterRoute("LoadingPage", typeof(LoadingPage));
            Routing.RegisterRoute("DetailProduktuPage", typeof(DetailProduktuPage));
        }
        
        private async void OnMenuItemClicked(object sender, EventArgs e) {
            await GoToAsync("//LoginPage");
        }
    }
}
