/*
 * Builds in code the visual tree for one row of a bound list and returns its root StackLayout.
 * FindResource resolves styles, colors, converters and the icon font, looking in the page's
 * resources first and then in the application's. LoadDataTemplate wraps a column of labels bound
 * to the row's item (code, name, EAN, supplier code, quantities, stock) and a small check button
 * in a rounded frame. Taps on the row go to the ItemTapped command of the nearest
 * ItemDetailViewModel binding context, with the row item as the parameter. Button clicks go to
 * CheckEdit_CheckedChanged.
 */
using Torravio.Skladnik.ViewModels;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Torravio.Skladnik.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        /// <summary>
        /// A key found in the page dictionary wins over an application-level one. When the key is
        /// missing from both, the indexer on Application.Current.Resources throws
        /// KeyNotFoundException rather than returning null.
        /// </summary>
        private object FindResource(string key)
        {
            // Checks Resources for null before the lookup, so a page without its own dictionary
            // goes straight to the application fallback.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private object LoadDataTemplate()
        {
            var rootLayout = new StackLayout();
            var frame = new Frame();
            var holder = new StackLayout();
            var check = new SimpleButton();

            // Registers frame and check by name in a scope rooted at rootLayout, so they can be
            // found by name from the row. StyleId takes the registered name only when none was
            // set.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(rootLayout, nameScope);
            nameScope.RegisterName("frame", frame);
            if (frame.StyleId == null)
                frame.StyleId = "frame";
            nameScope.RegisterName("check", check);
            if (check.StyleId == null)
                check.StyleId = "check";

            rootLayout.Padding = new Thickness(6, 3, 6, 3);
            // The cast throws InvalidCastException if the "background" resource is not a Style.
            rootLayout.Style = (Style)FindResource("background");

            // Selecting the row moves it between these two states. Normal uses the SurfaceColor
            // resource and Selected uses a fixed light yellow. The state names must stay exactly
            // "Normal" and "Selected" for the switch to happen.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = FindResource("SurfaceColor")
            });
            commonStates.States.Add(normalState);
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromHex("#F3DFA2")
            });
            commonStates.States.Add(selectedState);
            // Attaching the group to the root layout recolors the whole row. The holder and the
            // inner rows set transparent backgrounds so they do not cover that color.
            VisualStateManager.GetVisualStateGroups(rootLayout).Add(commonStates);

            frame.Padding = new Thickness(10, 6, 10, 6);
            frame.CornerRadius = 10f;
            frame.HasShadow = false;

            holder.Spacing = 0;
            holder.BackgroundColor = Color.Transparent;

            var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // FindAncestorBindingContext walks up the tree to the first ancestor whose
            // BindingContext is an ItemDetailViewModel and binds to its ItemTapped property. The
            // "." binding passes the row's own BindingContext as the command parameter.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("ItemTapped", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ItemDetailViewModel))));
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            holder.GestureRecognizers.Add(tapGestureRecognizer);

            var codeLabel = new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            var codeText = new FormattedString();
            // Renders the glyph in the IconFont family ahead of a space and the bound Produkt.Kod
            // text, all inside one bold label.
            codeText.Spans.Add(new Span
            {
                Text = "\uF02A",
                FontFamily = (string)FindResource("IconFont"),
                FontSize = 14
            });
            codeText.Spans.Add(new Span { Text = " " });
            var codeSpan = new Span();
            codeSpan.SetBinding(Span.TextProperty, new Binding("Produkt.Kod"));
            codeText.Spans.Add(codeSpan);
            codeLabel.FormattedText = codeText;
            holder.Children.Add(codeLabel);

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 16
            };
            // NoWrap keeps the product name on a single line, however long it is.
            nameLabel.SetBinding(Label.TextProperty, new Binding("Produkt.Nazev"));
            holder.Children.Add(nameLabel);

            var bottomRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                Spacing = 0
            };

            var details = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Spacing = 0
            };

            var codesRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            var eanLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 12
            };
            eanLabel.SetBinding(Label.TextProperty, new Binding("Produkt.EAN"));
            codesRow.Children.Add(eanLabel);
            var supplierCodeLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 12
            };
            supplierCodeLabel.SetBinding(Label.TextProperty, new Binding("Produkt.KodDodavatele"));
            codesRow.Children.Add(supplierCodeLabel);
            details.Children.Add(codesRow);

            var quantitiesRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                Spacing = 0
            };
            var quantitiesLabel = new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = 22,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            // Builds the quantity text from five bound spans and two literal bars. For example, 2
            // done by this worker, 5 done in total, 10 required and unit "ks" gives "2|5|10ks". No
            // space separates the required amount from the unit.
            var quantitiesText = new FormattedString();
            var doneByWorkerSpan = new Span();
            doneByWorkerSpan.SetBinding(Span.TextProperty, new Binding("MnozstviHotovoSkladnik"));
            quantitiesText.Spans.Add(doneByWorkerSpan);
            quantitiesText.Spans.Add(new Span { Text = "|" });
            var doneTotalSpan = new Span();
            doneTotalSpan.SetBinding(Span.TextProperty, new Binding("MnozstviHotovoCelkem"));
            quantitiesText.Spans.Add(doneTotalSpan);
            quantitiesText.Spans.Add(new Span { Text = "|" });
            var requiredSpan = new Span();
            requiredSpan.SetBinding(Span.TextProperty, new Binding("MnozstviPozadovano"));
            quantitiesText.Spans.Add(requiredSpan);
            var unitSpan = new Span();
            unitSpan.SetBinding(Span.TextProperty, new Binding("Produkt.Jednotka.Kod"));
            quantitiesText.Spans.Add(unitSpan);
            quantitiesLabel.FormattedText = quantitiesText;
            quantitiesRow.Children.Add(quantitiesLabel);

            // The 10-unit left margin separates the stock figures from the large quantity text
            // within the same horizontal row.
            var stockRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(10, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var stockLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12
            };
            // The format wraps the value, so a stock of 7 reads "skl. 7 ks".
            stockLabel.SetBinding(Label.TextProperty, new Binding("MnozstviSkladem", stringFormat: "skl. {0} ks"));
            stockRow.Children.Add(stockLabel);
            var orderedTotalLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12
            };
            // The leading space and bar let this label follow the stock label directly in a
            // zero-spacing row. For example, 12 reads " | celkem obj. 12 ks".
            orderedTotalLabel.SetBinding(Label.TextProperty, new Binding("MnozstviPozadovanoCelkem", stringFormat: " | celkem obj. {0} ks"));
            stockRow.Children.Add(orderedTotalLabel);
            quantitiesRow.Children.Add(stockRow);

            details.Children.Add(quantitiesRow);
            bottomRow.Children.Add(details);

            // Padding and font size go through SimpleButton's bindable properties. The font size
            // is given as a double to match the property type.
            check.SetValue(SimpleButton.PaddingProperty, new Thickness(0));
            check.HeightRequest = 30;
            check.WidthRequest = 30;
            check.VerticalOptions = LayoutOptions.Center;
            check.SetValue(SimpleButton.FontSizeProperty, 12d);
            // Both bindings read MnozstviHotovoVse. The logical2color converter turns it into the
            // button color and bool2ico into the icon text. That text only displays correctly
            // because the font family is set to IconFont below.
            check.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("MnozstviHotovoVse", converter: (IValueConverter)FindResource("logical2color")));
            check.SetBinding(SimpleButton.TextProperty,
                new Binding("MnozstviHotovoVse", converter: (IValueConverter)FindResource("bool2ico")));
            check.FontFamily = (string)FindResource("IconFont");
            // Each row built from this template subscribes the page's CheckEdit_CheckedChanged
            // handler to its own button.
            check.Clicked += CheckEdit_CheckedChanged;
            bottomRow.Children.Add(check);

            holder.Children.Add(bottomRow);
            // The frame owns the holder and the root owns the frame. The root carries the name
            // scope and the visual states set above, so it is the element returned.
            frame.Content = holder;
            rootLayout.Children.Add(frame);
            return rootLayout;
        }
    }
}
