// Stand-in for DevExpress DXCollectionView: rows are child views built from ItemTemplate, one per item (BindingContext = item).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;
[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/collectionview", "DevExpress.XamarinForms.CollectionView")]

namespace DevExpress.XamarinForms.CollectionView
{
    /// <summary>
    /// Builds a row for every item at once as StackLayout children, while the DevExpress control is
    /// its own view that virtualizes rows.
    /// </summary>
    public class DXCollectionView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = P.Create<DXCollectionView, IEnumerable>("ItemsSource", changed: (b, o, n) =>
        {
            var v = (DXCollectionView)b;
            if (o is INotifyCollectionChanged oc) oc.CollectionChanged -= v.OnCollectionChanged;
            if (n is INotifyCollectionChanged nc) nc.CollectionChanged += v.OnCollectionChanged;
            v.Rebuild();
        });
        public static readonly BindableProperty ItemTemplateProperty = P.Create<DXCollectionView, DataTemplate>("ItemTemplate", changed: (b, o, n) => ((DXCollectionView)b).Rebuild());
        public static readonly BindableProperty SelectedItemProperty = P.Create<DXCollectionView, object>("SelectedItem", BindingMode.TwoWay, (b, o, n) => ((DXCollectionView)b).ApplySelection());

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        /// <summary>
        /// Ignored here, since taps never set SelectedItem; in DevExpress this setting governs tap
        /// selection.
        /// </summary>
        public SelectionMode SelectionMode { get; set; }
        public IList<SwipeItem> EndSwipeItems { get; } = new List<SwipeItem>();

        // Index of item in ItemsSource, -1 if absent.
        public int FindItemHandle(object item)
        {
            int i = 0;
            if (ItemsSource != null)
                foreach (var x in ItemsSource) { if (Equals(x, item)) return i; i++; }
            return -1;
        }

        // Nothing is drawn, so there is nothing to scroll.
        public void ScrollTo(int handle) { }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Device.IsInvokeRequired) Device.BeginInvokeOnMainThread(Rebuild); else Rebuild();
        }

        void Rebuild()
        {
            Children.Clear();
            if (ItemsSource == null) return;
            foreach (var item in ItemsSource)
            {
                var t = ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(item, this) : ItemTemplate;
                var row = t == null ? new Label { Text = $"{item}" } : (View)t.CreateContent();
                row.BindingContext = item;
                Children.Add(row);
            }
            ApplySelection();
        }

        void ApplySelection()
        {
            foreach (var row in Children)
                VisualStateManager.GoToState(row, SelectedItem != null && Equals(row.BindingContext, SelectedItem) ? "Selected" : "Normal");
        }
    }

    public class SwipeItem
    {
        public string Caption { get; set; }
        /// <summary>
        /// No swipe gesture raises this in the stub, only RaiseTap does; DevExpress raises it when
        /// the user taps the revealed swipe item.
        /// </summary>
        public event EventHandler<SwipeItemTapEventArgs> Tap;
        // The host calls this when the user swipes the row showing item and picks this action.
        public void RaiseTap(object item) => Tap?.Invoke(this, new SwipeItemTapEventArgs(item));
    }

    public class SwipeItemTapEventArgs : EventArgs
    {
        public SwipeItemTapEventArgs(object item) => Item = item;
        public object Item { get; }
    }

    static class P
    {
        internal static BindableProperty Create<TOwner, T>(string name, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate changed = null)
            => BindableProperty.Create(name, typeof(T), typeof(TOwner), default(T), mode, propertyChanged: changed);
    }
}
