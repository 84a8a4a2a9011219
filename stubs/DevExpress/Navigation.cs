// Stand-in for DevExpress DrawerView: MainContent and DrawerContent kept as children; the host reads IsDrawerOpened.
using Xamarin.Forms;
using P = DevExpress.XamarinForms.CollectionView.P;

namespace DevExpress.XamarinForms.Navigation
{
    public enum Position { Right }
    public enum DrawerBehavior { Default }

    public class DrawerView : StackLayout
    {
        public static readonly BindableProperty IsDrawerOpenedProperty = P.Create<DrawerView, bool>("IsDrawerOpened", BindingMode.TwoWay);
        public bool IsDrawerOpened { get => (bool)GetValue(IsDrawerOpenedProperty); set => SetValue(IsDrawerOpenedProperty, value); }
        View main, drawer;
        public View MainContent { get => main; set => Swap(ref main, value); }
        public View DrawerContent { get => drawer; set => Swap(ref drawer, value); }
        public Position DrawerPosition { get; set; }
        public DrawerBehavior DrawerBehavior { get; set; }
        public double DrawerMinHeight { get; set; }
        /// <summary>
        /// AreGesturesEnabled is only stored: no swipe opens the drawer here, while DevExpress can
        /// open it by a gesture when this is true.
        /// </summary>
        public bool AreGesturesEnabled { get; set; }

        void Swap(ref View field, View value)
        {
            if (field != null) Children.Remove(field);
            field = value;
            if (value != null) Children.Add(value);
        }
    }
}
