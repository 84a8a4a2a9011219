namespace Torravio.Skladnik {
    
    
    public partial class AppShell : global::Xamarin.Forms.Shell {
        
        /// <summary>
        /// Shared by every caller of GoToAsync; true while a navigation is awaited, so overlapping
        /// requests are dropped.
        /// </summary>
        private static bool navigating;
        
        /// <summary>
        /// Read on every access; throws if the key is absent or holds another type.
        /// </summary>
        public static global::Xamarin.Forms.Color PrimaryColor {
            get {
                return ((global::Xamarin.Forms.Color)(global::Xamarin.Forms.Application.Current.Resources["NavigationPrimary"]));
            }
        }
        
        public static global::Xamarin.Forms.Color RedColor {
            get {
                return ((global::Xamarin.Forms.Color)(global::Xamarin.Forms.Application.Current.Resources["Red"]));
            }
        }
        
        public static global::Xamarin.Forms.Color GreenColor {
            get {
                return ((global::Xamarin.Forms.Color)(global::Xamarin.Forms.Application.Current.Resources["Green"]));
            }
        }
        
        public static global::Xamarin.Forms.Color OrangeColor {
            get {
                return ((global::Xamarin.Forms.Color)(global::Xamarin.Forms.Application.Current.Resources["Orange"]));
            }
        }
        
        public static global::Xamarin.Forms.Color BlueColor {
            get {
                return ((global::Xamarin.Forms.Color)(global::Xamarin.Forms.Application.Current.Resources["Blue"]));
            }
        }
        
        public static bool ShowCameraButton {
            get {
                return ((bool)(global::Xamarin.Forms.Application.Current.Resources["ShowCameraButton"]));
            }
        }
        
        /// <summary>
        /// A call made while another is in progress returns at once without navigating. Failures
        /// are swallowed, so callers cannot tell a dropped or failed navigation from a successful
        /// one.
        /// </summary>
        public static async global::System.Threading.Tasks.Task GoToAsync(string route) {
            if (navigating) {
                return;
            }
            try  {
                navigating = true;
                await global::Xamarin.Forms.Shell.Current.GoToAsync(((global::Xamarin.Forms.ShellNavigationState)(route)), true);
                navigating = false;
            }
            catch (global::System.Exception)  {
                // Clearing the flag here keeps one failed navigation from blocking all later ones.
                navigating = false;
            }
        }
        
        public AppShell() {
            this.InitializeComponent();
            global::Xamarin.Forms.Routing.RegisterRoute("ItemDetailPage", typeof(Torravio.Skladnik.Views.ItemDetailPage));
            global::Xamarin.Forms.Routing.RegisterRoute("BaleniObjednavkyPAge", typeof(Torravio.Skladnik.ViewModels.BaleniObjednavkyPAge));
            global::Xamarin.Forms.Routing.RegisterRoute("LoadingPage", typeof(Torravio.Skladnik.Views.LoadingPage));
            global::Xamarin.Forms.Routing.RegisterRoute("DetailProduktuPage", typeof(Torravio.Skladnik.Views.DetailProduktuPage));
        }
        
        private async void OnMenuItemClicked(object sender, global::System.EventArgs e) {
            await GoToAsync("//LoginPage");
        }
    }
}
