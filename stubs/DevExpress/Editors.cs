// Stand-in for DevExpress editors (TextEdit, NumericEdit, ComboBoxEdit, CheckEdit, SimpleButton): bindable values, nothing drawn.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using P = DevExpress.XamarinForms.CollectionView.P;
[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/editors", "DevExpress.XamarinForms.Editors")]

namespace DevExpress.XamarinForms.Editors
{
    public enum BoxMode { Filled }
    public enum IconVisibility { Auto, Never }
    public enum CornerMode { Round }

    public abstract class EditBase : View
    {
        public static readonly BindableProperty SuffixProperty = P.Create<EditBase, string>("Suffix");
        public string Suffix { get => (string)GetValue(SuffixProperty); set => SetValue(SuffixProperty, value); }
        /// <summary>
        /// Prefix through ClearIconVisibility are plain properties with no BindableProperty, unlike
        /// DevExpress, where they are bindable; in this class only Suffix can take a binding.
        /// </summary>
        public string Prefix { get; set; }
        public string LabelText { get; set; }
        public BoxMode BoxMode { get; set; }
        public Thickness BoxPadding { get; set; }
        public double TextFontSize { get; set; }
        public TextAlignment TextHorizontalAlignment { get; set; }
        public IconVisibility ClearIconVisibility { get; set; }
    }

    public abstract class TextEditBase : EditBase
    {
        public static readonly BindableProperty TextProperty = P.Create<TextEditBase, string>("Text", BindingMode.TwoWay, (b, o, n) => ((TextEditBase)b).OnTextChanged());
        public static readonly BindableProperty TextChangedCommandProperty = P.Create<TextEditBase, ICommand>("TextChangedCommand");
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand TextChangedCommand { get => (ICommand)GetValue(TextChangedCommandProperty); set => SetValue(TextChangedCommandProperty, value); }
        public Keyboard Keyboard { get; set; }
        public int CursorPosition { get; set; }
        public event EventHandler<HandledEventArgs> ClearIconClicked;

        // Nothing is drawn, so there is no selection to make.
        public void SelectAll() { }

        // The host calls this for a tap on the clear icon.
        public void Clear()
        {
            var e = new HandledEventArgs();
            ClearIconClicked?.Invoke(this, e);
            if (!e.Handled) Text = "";
        }

        // Posted so a two-way binding has written the new text to its source first.
        void OnTextChanged()
        {
            if (TextChangedCommand != null)
                Device.BeginInvokeOnMainThread(() => { var c = TextChangedCommand; if (c != null && c.CanExecute(Text)) c.Execute(Text); });
        }
    }

    public class TextEdit : TextEditBase { }

    public class NumericEdit : EditBase
    {
        public static readonly BindableProperty ValueProperty = P.Create<NumericEdit, double>("Value", BindingMode.TwoWay);
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public bool SelectValueOnFocus { get; set; }
    }

    public abstract class ItemsEditBase : EditBase
    {
        public static readonly BindableProperty ItemsSourceProperty = P.Create<ItemsEditBase, IEnumerable>("ItemsSource");
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string DisplayMember { get; set; }
    }

    public class ComboBoxEdit : ItemsEditBase
    {
        public static readonly BindableProperty SelectedItemProperty = P.Create<ComboBoxEdit, object>("SelectedItem", BindingMode.TwoWay);
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    }

    public class CheckEdit : View
    {
        public static readonly BindableProperty IsCheckedProperty = P.Create<CheckEdit, bool>("IsChecked", BindingMode.TwoWay);
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color CheckBoxColor { get; set; }
        public Color CheckedCheckBoxColor { get; set; }
        public Thickness Padding { get; set; }
    }

    public class SimpleButton : View
    {
        public static readonly BindableProperty TextProperty = P.Create<SimpleButton, string>("Text");
        public static readonly BindableProperty CommandProperty = P.Create<SimpleButton, ICommand>("Command");
        public static readonly BindableProperty CommandParameterProperty = P.Create<SimpleButton, object>("CommandParameter");
        public static readonly BindableProperty PaddingProperty = P.Create<SimpleButton, Thickness>("Padding");
        public static readonly BindableProperty FontSizeProperty = P.Create<SimpleButton, double>("FontSize");
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get; set; }
        public Color TextColor { get; set; }
        public CornerMode CornerMode { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public event EventHandler Clicked;

        // The host calls this for a tap: raises Clicked and runs Command if it can execute.
        public void Press()
        {
            if (!IsEnabled) return;
            Clicked?.Invoke(this, EventArgs.Empty);
            var c = Command;
            if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
        }
    }
}
