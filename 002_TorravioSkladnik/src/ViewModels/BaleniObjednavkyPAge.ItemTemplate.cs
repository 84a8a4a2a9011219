/*
 * Builds, in code, the view used for each order item in the page's list: an outer StackLayout
 * wrapping a rounded Frame, which holds a three-column Grid of bound labels.
 * CreateObjednavkaTemplate passes CreateObjednavkaView to DataTemplate as a factory, so each item
 * gets its own fresh view tree. A name scope on the outer layout lets its visual states recolor
 * the Frame when the item is selected. Taps on the grid are routed to the page's
 * TapGestureRecognizer_Tapped handler.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Torravio.Skladnik.ViewModels
{
    public partial class BaleniObjednavkyPAge : ContentPage
    {
        private DataTemplate CreateObjednavkaTemplate()
        {
            // Passing the method as a delegate means the template calls it once per item, so no
            // view instance is shared between items.
            return new DataTemplate(CreateObjednavkaView);
        }

        private object CreateObjednavkaView()
        {
            var outer = new StackLayout();
            var stack = new Frame();
            var grid = new Grid();

            // Setters with a TargetName look the name up in the scope of the element holding the
            // visual states, which is outer, so without these registrations the "stack" setters
            // would have no target; StyleId is only filled in when it is still null.
            var scope = new NameScope();
            NameScope.SetNameScope(outer, scope);
            ((INameScope)scope).RegisterName("stack", stack);
            if (stack.StyleId == null)
            {
                stack.StyleId = "stack";
            }
            ((INameScope)scope).RegisterName("grid", grid);
            if (grid.StyleId == null)
            {
                grid.StyleId = "grid";
            }

            outer.Padding = new Thickness(6, 3, 6, 3);
            object style;
            // The page's resources are searched first and the application's second; if neither has
            // the key, or the value is not a Style, outer.Style ends up null.
            if (!Resources.TryGetValue("background", out style) && Application.Current != null)
            {
                Application.Current.Resources.TryGetValue("background", out style);
            }
            outer.Style = style as Style;

            // The states are matched by name string, so "Normal", "Selected" and "CommonStates"
            // must keep this exact spelling; both setters target the Frame, not the outer layout.
            var normal = new VisualState { Name = "Normal" };
            normal.Setters.Add(new Setter { TargetName = "stack", Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            var selected = new VisualState { Name = "Selected" };
            selected.Setters.Add(new Setter { TargetName = "stack", Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F3DFA2") });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normal);
            commonStates.States.Add(selected);
            VisualStateManager.GetVisualStateGroups(outer).Add(commonStates);

            stack.Padding = new Thickness(10, 6, 10, 6);
            stack.CornerRadius = 10f;

            grid.RowSpacing = 2;
            grid.ColumnSpacing = 2;
            grid.Padding = new Thickness(2);
            grid.Margin = new Thickness(0);
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped;
            grid.GestureRecognizers.Add(tap);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 is a fixed 20 units for the order number, column 2 a fixed 50, and column 1
            // takes all remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var poradi = new Label { FontAttributes = FontAttributes.Bold, Margin = new Thickness(0), VerticalOptions = LayoutOptions.CenterAndExpand };
            // Spans both rows of column 0; a Poradi of 3 is shown as "3.".
            poradi.SetBinding(Label.TextProperty, new Binding("Poradi", stringFormat: "{0}."));
            Grid.SetColumn(poradi, 0);
            Grid.SetRow(poradi, 0);
            Grid.SetRowSpan(poradi, 2);
            Grid.SetColumnSpan(poradi, 1);
            grid.Children.Add(poradi);

            var nazev = new Label { Margin = new Thickness(0), VerticalOptions = LayoutOptions.CenterAndExpand };
            nazev.SetBinding(Label.TextProperty, new Binding("Nazev"));
            Grid.SetColumn(nazev, 1);
            Grid.SetRow(nazev, 0);
            Grid.SetColumnSpan(nazev, 1);
            grid.Children.Add(nazev);

            var vaha = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Spans columns 1 and 2, sharing row 0 of column 1 with the name; EndAndExpand pushes
            // it to the right edge, and a Vaha of 12.5 reads "12.5 kg".
            vaha.SetBinding(Label.TextProperty, new Binding("Vaha", stringFormat: "{0} kg"));
            Grid.SetColumn(vaha, 1);
            Grid.SetColumnSpan(vaha, 2);
            Grid.SetRow(vaha, 0);
            Grid.SetRowSpan(vaha, 1);
            grid.Children.Add(vaha);

            // Lays out the three dimension labels left to right in row 1, column 1.
            var rozmery = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetColumn(rozmery, 1);
            Grid.SetRow(rozmery, 1);
            Grid.SetColumnSpan(rozmery, 1);

            var delka = new Label { Margin = new Thickness(0), VerticalOptions = LayoutOptions.CenterAndExpand };
            // Length is shown in metres while width and height use centimetres, so a Delka of 2
            // reads "délka 2 m".
            delka.SetBinding(Label.TextProperty, new Binding("Delka", stringFormat: "délka {0} m"));
            Grid.SetColumn(delka, 1);
            Grid.SetRow(delka, 1);
            rozmery.Children.Add(delka);

            var sirka = new Label { Margin = new Thickness(0), VerticalOptions = LayoutOptions.CenterAndExpand };
            sirka.SetBinding(Label.TextProperty, new Binding("Sirka", stringFormat: "šířka {0} cm"));
            Grid.SetColumn(sirka, 2);
            Grid.SetRow(sirka, 1);
            rozmery.Children.Add(sirka);

            var vyska = new Label { Margin = new Thickness(0), VerticalOptions = LayoutOptions.CenterAndExpand };
            vyska.SetBinding(Label.TextProperty, new Binding("Vyska", stringFormat: "výška {0} cm"));
            Grid.SetColumn(vyska, 3);
            Grid.SetRow(vyska, 1);
            rozmery.Children.Add(vyska);

            // The grid goes into the Frame and the Frame into outer, which is returned as the item
            // root because the name scope and visual states are attached to it.
            grid.Children.Add(rozmery);
            stack.Content = grid;
            outer.Children.Add(stack);
            return outer;
        }
    }
}
