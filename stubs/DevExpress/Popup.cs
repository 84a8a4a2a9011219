// Stand-in for DevExpress DXPopup: holds its Content and IsOpen; the host decides whether to show it.
using Xamarin.Forms;
using P = DevExpress.XamarinForms.CollectionView.P;
[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/popup", "DevExpress.XamarinForms.Popup")]

namespace DevExpress.XamarinForms.Popup
{
    public enum PopupVerticalAlignment { Center }
    public enum PopupHorizontalAlignment { Center, Stretch }

    public class DXPopup : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = P.Create<DXPopup, bool>("IsOpen", BindingMode.TwoWay);
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        /// <summary>
        /// Plain properties here, so they can't be bound; DevExpress makes them bindable
        /// properties.
        /// </summary>
        public PopupVerticalAlignment VerticalAlignment { get; set; }
        public PopupHorizontalAlignment HorizontalAlignment { get; set; }
        public bool AllowScrim { get; set; }
        public CornerRadius CornerRadius { get; set; }
    }
}
