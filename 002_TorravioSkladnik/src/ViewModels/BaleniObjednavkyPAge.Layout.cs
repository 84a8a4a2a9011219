/*
 * Builds the packing page in code. A right-side drawer with gestures turned off edits one parcel.
 * In the main form, the single-parcel editors hide when PocetBalikuViceNezJedna is true, and that
 * same value shows the parcel list instead.
 */
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.Popup;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels {
    public partial class BaleniObjednavkyPAge : ContentPage {
        DrawerView POPUP;
        Picker mjpicker1;
        ComboBoxEdit zdpicker, mjpicker;
        DXCollectionView ItemsListView;

        /// <summary>
        /// Builds the page in code; the main form and the side drawer both bind to
        /// SelectedZabaleni, so edits show in both.
        /// </summary>
        private void InitializeComponent() {
            object Resource(string key) => Application.Current.Resources[key];

            POPUP = new DrawerView();
            mjpicker1 = new Picker();
            zdpicker = new ComboBoxEdit();
            mjpicker = new ComboBoxEdit();
            ItemsListView = new DXCollectionView();

            var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            void Register(string name, Element element) {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null) {
                    element.StyleId = name;
                }
            }
            Register("POPUP", POPUP);
            Register("mjpicker1", mjpicker1);
            Register("zdpicker", zdpicker);
            Register("mjpicker", mjpicker);
            Register("ItemsListView", ItemsListView);

            SetBinding(Page.TitleProperty, new Binding("Title"));

            POPUP.DrawerBehavior = default(DrawerBehavior);
            POPUP.DrawerMinHeight = 600d;
            POPUP.DrawerPosition = DevExpress.XamarinForms.Navigation.Position.Right;
            POPUP.AreGesturesEnabled = false;

            // Drawer: editing of one parcel
            var drawerLayout = new StackLayout { Padding = new Thickness(10, 10, 10, 0), Spacing = 0 };

            mjpicker1.HorizontalTextAlignment = TextAlignment.Center;
            mjpicker1.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Picker));
            mjpicker1.SetBinding(Picker.ItemsSourceProperty, new Binding("Jednotky"));
            mjpicker1.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedZabaleni.MJ"));
            mjpicker1.ItemDisplayBinding = new Binding("ThisString");
            mjpicker1.Title = "Manipulační jednotka";
            drawerLayout.Children.Add(mjpicker1);

            var drawerValuesLayout = new StackLayout { Padding = new Thickness(20, 10, 20, 0) };

            var drawerWeight = new NumericEdit {
                BoxMode = BoxMode.Filled,
                SelectValueOnFocus = true,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(NumericEdit)),
                ClearIconVisibility = IconVisibility.Never,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Váha",
                Suffix = "kg"
            };
            drawerWeight.SetBinding(NumericEdit.ValueProperty, new Binding("SelectedZabaleni.Vaha"));
            drawerValuesLayout.Children.Add(drawerWeight);

            var drawerLength = new TextEdit {
                BoxMode = BoxMode.Filled,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(TextEdit)),
                Keyboard = Keyboard.Numeric,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Délka",
                Suffix = "cm"
            };
            drawerLength.SetBinding(TextEditBase.TextProperty, new Binding("SelectedZabaleni.Delka"));
            drawerLength.Focused += AXTextEdit_Focused;
            Grid.SetColumn(drawerLength, 1);
            drawerValuesLayout.Children.Add(drawerLength);

            var drawerWidth = new TextEdit {
                BoxMode = BoxMode.Filled,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(TextEdit)),
                Keyboard = Keyboard.Numeric,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Šířka",
                Suffix = "cm"
            };
            drawerWidth.SetBinding(TextEditBase.TextProperty, new Binding("SelectedZabaleni.Sirka"));
            drawerWidth.Focused += AXTextEdit_Focused;
            Grid.SetColumn(drawerWidth, 0);
            drawerValuesLayout.Children.Add(drawerWidth);

            var drawerHeight = new TextEdit {
                BoxMode = BoxMode.Filled,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(TextEdit)),
                Keyboard = Keyboard.Numeric,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Výška",
                Suffix = "cm"
            };
            drawerHeight.SetBinding(TextEditBase.TextProperty, new Binding("SelectedZabaleni.Vyska"));
            drawerHeight.Focused += AXTextEdit_Focused;
            Grid.SetColumn(drawerHeight, 2);
            drawerValuesLayout.Children.Add(drawerHeight);

            drawerLayout.Children.Add(drawerValuesLayout);

            var drawerButtonLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var okButton = new Button {
                Text = "OK",
                FontAttributes = FontAttributes.Bold,
                FontSize = 20d,
                BackgroundColor = (Color)Resource("Green"),
                TextColor = (Color)Resource("OnGreen"),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10),
                WidthRequest = 120d
            };
            okButton.Clicked += Button_Clicked;
            drawerButtonLayout.Children.Add(okButton);
            drawerLayout.Children.Add(drawerButtonLayout);

            POPUP.DrawerContent = drawerLayout;

            // Main content
            var mainLayout = new StackLayout { Style = (Style)Resource("background") };

            var orderLayout = new StackLayout {
                Style = (Style)Resource("background"),
                Padding = new Thickness(30, 0, 30, 10),
                Spacing = 5
            };

            zdpicker.LabelText = "Způsob dodání";
            zdpicker.BoxPadding = new Thickness(10, 6, 10, 6);
            zdpicker.Margin = new Thickness(0, 6, 0, 0);
            zdpicker.WidthRequest = 150d;
            zdpicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            zdpicker.SetBinding(ItemsEditBase.ItemsSourceProperty, new Binding("ZpusobyDopravy"));
            zdpicker.SetBinding(ComboBoxEdit.SelectedItemProperty, new Binding("ZpusobDopravy"));
            zdpicker.DisplayMember = "Nazev";
            orderLayout.Children.Add(zdpicker);

            var countLayout = new StackLayout {
                Style = (Style)Resource("background"),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 120d
            };

            var countEdit = new TextEdit {
                Prefix = "Počet balíků",
                BoxPadding = new Thickness(10, 6, 10, 6),
                ClearIconVisibility = IconVisibility.Auto,
                TextHorizontalAlignment = TextAlignment.Center,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(TextEdit)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Keyboard = Keyboard.Numeric
            };
            countEdit.Focused += AXTextEdit_Focused;
            countEdit.SetBinding(TextEditBase.TextProperty, new Binding("Pocet"));
            countLayout.Children.Add(countEdit);

            var minusButton = new Button {
                Text = "\uF068",
                CornerRadius = 10,
                Margin = new Thickness(0),
                FontFamily = (string)Resource("IconFont"),
                FontSize = 18d,
                BackgroundColor = (Color)Resource("Red"),
                TextColor = (Color)Resource("OnRed"),
                WidthRequest = 40d,
                HeightRequest = 38d,
                VerticalOptions = LayoutOptions.End
            };
            minusButton.Clicked += Button_Clicked_2;
            countLayout.Children.Add(minusButton);

            var plusButton = new Button {
                Text = "+",
                CornerRadius = 10,
                FontFamily = (string)Resource("IconFont"),
                FontSize = 18d,
                BackgroundColor = (Color)Resource("Green"),
                TextColor = (Color)Resource("OnGreen"),
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 40d,
                HeightRequest = 38d
            };
            plusButton.Clicked += Button_Clicked_2;
            countLayout.Children.Add(plusButton);

            orderLayout.Children.Add(countLayout);

            var negation = (IValueConverter)Resource("negation");

            mjpicker.BoxPadding = new Thickness(10, 6, 10, 6);
            mjpicker.LabelText = "Manipulační jednotka";
            mjpicker.SetBinding(VisualElement.IsVisibleProperty, new Binding("PocetBalikuViceNezJedna", converter: negation));
            mjpicker.TextHorizontalAlignment = TextAlignment.Center;
            mjpicker.SetBinding(ItemsEditBase.ItemsSourceProperty, new Binding("Jednotky"));
            mjpicker.SetBinding(ComboBoxEdit.SelectedItemProperty, new Binding("SelectedZabaleni.MJ"));
            mjpicker.DisplayMember = "Nazev";
            orderLayout.Children.Add(mjpicker);

            var weightEdit = new NumericEdit {
                BoxPadding = new Thickness(10, 6, 10, 6),
                BoxMode = BoxMode.Filled,
                SelectValueOnFocus = true,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(NumericEdit)),
                ClearIconVisibility = IconVisibility.Never,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Váha",
                Suffix = "kg"
            };
            weightEdit.SetBinding(NumericEdit.ValueProperty, new Binding("SelectedZabaleni.Vaha"));
            weightEdit.SetBinding(VisualElement.IsVisibleProperty, new Binding("PocetBalikuViceNezJedna", converter: negation));
            orderLayout.Children.Add(weightEdit);

            var lengthEdit = new TextEdit {
                BoxPadding = new Thickness(10, 6, 10, 6),
                BoxMode = BoxMode.Filled,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(TextEdit)),
                Keyboard = Keyboard.Numeric,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Délka",
                Suffix = "cm"
            };
            lengthEdit.SetBinding(TextEditBase.TextProperty, new Binding("SelectedZabaleni.Delka"));
            lengthEdit.SetBinding(VisualElement.IsVisibleProperty, new Binding("PocetBalikuViceNezJedna", converter: negation));
            lengthEdit.Focused += AXTextEdit_Focused;
            Grid.SetColumn(lengthEdit, 1);
            orderLayout.Children.Add(lengthEdit);

            var widthEdit = new TextEdit {
                BoxPadding = new Thickness(10, 6, 10, 6),
                BoxMode = BoxMode.Filled,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(TextEdit)),
                Keyboard = Keyboard.Numeric,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Šířka",
                Suffix = "cm"
            };
            widthEdit.SetBinding(TextEditBase.TextProperty, new Binding("SelectedZabaleni.Sirka"));
            widthEdit.SetBinding(VisualElement.IsVisibleProperty, new Binding("PocetBalikuViceNezJedna", converter: negation));
            widthEdit.Focused += AXTextEdit_Focused;
            Grid.SetColumn(widthEdit, 0);
            orderLayout.Children.Add(widthEdit);

            var heightEdit = new TextEdit {
                BoxPadding = new Thickness(10, 6, 10, 6),
                BoxMode = BoxMode.Filled,
                TextFontSize = Device.GetNamedSize(NamedSize.Default, typeof(TextEdit)),
                Keyboard = Keyboard.Numeric,
                TextHorizontalAlignment = TextAlignment.Center,
                Prefix = "Výška",
                Suffix = "cm"
            };
            heightEdit.SetBinding(TextEditBase.TextProperty, new Binding("SelectedZabaleni.Vyska"));
            heightEdit.SetBinding(VisualElement.IsVisibleProperty, new Binding("PocetBalikuViceNezJedna", converter: negation));
            heightEdit.Focused += AXTextEdit_Focused;
            Grid.SetColumn(heightEdit, 2);
            orderLayout.Children.Add(heightEdit);

            mainLayout.Children.Add(orderLayout);

            // Parcel list, shown for more than one parcel
            var listGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            listGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("PocetBalikuViceNezJedna"));

            var busyIndicator = new ActivityIndicator {
                Visual = VisualMarker.Default,
                IsRunning = true,
                WidthRequest = 100d,
                HeightRequest = 100d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            listGrid.Children.Add(busyIndicator);

            ItemsListView.SetBinding(DXCollectionView.ItemsSourceProperty, new Binding("Zabaleni"));
            ItemsListView.SelectionMode = SelectionMode.Single;
            ItemsListView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negation));

            ItemsListView.ItemTemplate = CreateObjednavkaTemplate();
            listGrid.Children.Add(ItemsListView);

            mainLayout.Children.Add(listGrid);

            var finishLayout = new StackLayout {
                Style = (Style)Resource("background"),
                Padding = new Thickness(10, 5, 10, 20),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            var finishButton = new Button {
                Text = "Dokončit",
                CornerRadius = 10,
                BackgroundColor = (Color)Resource("Blue"),
                TextColor = (Color)Resource("OnBlue"),
                WidthRequest = 120d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            finishButton.Clicked += Button_Clicked_1;
            finishLayout.Children.Add(finishButton);
            mainLayout.Children.Add(finishLayout);

            // Confirmation dialog
            var dialog = new DXPopup {
                Margin = new Thickness(10),
                VerticalAlignment = PopupVerticalAlignment.Center,
                HorizontalAlignment = PopupHorizontalAlignment.Center,
                AllowScrim = true
            };
            dialog.SetBinding(DXPopup.IsOpenProperty, new Binding("IsDialogVisible"));

            var dialogLayout = new StackLayout { Padding = new Thickness(20) };

            var dialogMessage = new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10)
            };
            dialogMessage.SetBinding(Label.TextProperty, new Binding("DialogMessage"));
            dialogLayout.Children.Add(dialogMessage);

            var dialogBusyIndicator = new ActivityIndicator {
                HeightRequest = 40d,
                Color = (Color)Resource("OnSurfaceColor"),
                IsEnabled = true,
                IsRunning = true
            };
            dialogBusyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDialogBusy"));
            dialogLayout.Children.Add(dialogBusyIndicator);

            var dialogButtons = new Grid {
                HeightRequest = 50d,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                ColumnSpacing = 20d
            };
            dialogButtons.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDialogBusy", converter: negation));

            var yesButton = new SimpleButton {
                HorizontalOptions = LayoutOptions.End,
                CornerMode = CornerMode.Round,
                CornerRadius = new CornerRadius(10),
                WidthRequest = 100d,
                Text = "ANO",
                BackgroundColor = (Color)Resource("Green"),
                TextColor = (Color)Resource("OnGreen")
            };
            Grid.SetColumn(yesButton, 0);
            yesButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDialogBusy", converter: negation));
            yesButton.SetBinding(SimpleButton.CommandProperty, new Binding("DialogOKTapped"));
            dialogButtons.Children.Add(yesButton);

            var noButton = new SimpleButton {
                HorizontalOptions = LayoutOptions.Start,
                CornerMode = CornerMode.Round,
                CornerRadius = new CornerRadius(10),
                WidthRequest = 100d,
                Text = "NE",
                BackgroundColor = (Color)Resource("Red"),
                TextColor = (Color)Resource("OnRed")
            };
            Grid.SetColumn(noButton, 1);
            noButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDialogBusy", converter: negation));
            noButton.SetBinding(SimpleButton.CommandProperty, new Binding("DialogCancelTapped"));
            dialogButtons.Children.Add(noButton);

            dialogLayout.Children.Add(dialogButtons);
            dialog.Content = dialogLayout;
            mainLayout.Children.Add(dialog);

            POPUP.MainContent = mainLayout;
            Content = POPUP;
        }
    }
}
