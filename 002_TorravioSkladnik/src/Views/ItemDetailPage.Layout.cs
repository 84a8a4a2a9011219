/*
 * Builds the item detail page in code. A loading label and the Item.Predpohyby row list swap
 * visibility on IsBusy. Each row gets "+" and "-" end swipe actions handled by SwipeItem_Invoked.
 * A popup shows an optional warning, a message and yes/no commands.
 */
using Torravio.Skladnik.ViewModels;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using Xamarin.Forms;

namespace Torravio.Skladnik.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also set as BindingContext, so toolbar clicks and
        /// all bindings act on the same view model.
        /// </summary>
        ItemDetailViewModel viewModel;

        DXCollectionView radky;

        /// <summary>
        /// Throws if the key is absent from application resources or holds another type.
        /// </summary>
        static T FindResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        void InitializeComponent()
        {
            Shell.SetNavBarHasShadow(this, false);
            SetBinding(TitleProperty, new Binding("Title"));

            var finishItem = new ToolbarItem { Text = "Dokončit" };
            finishItem.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add(finishItem);

            var negation = FindResource<IValueConverter>("negation");
            var anyText = FindResource<IValueConverter>("anytext");

            var root = new StackLayout
            {
                Style = FindResource<Style>("background"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var loadingLabel = new Label
            {
                Text = "načítám ...",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            loadingLabel.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            root.Children.Add(loadingLabel);

            radky = new DXCollectionView
            {
                StyleId = "radky",
                Margin = new Thickness(0, 5, 0, 5),
                SelectionMode = SelectionMode.Single,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            radky.SetBinding(IsVisibleProperty, new Binding("IsBusy", converter: negation));
            radky.SetBinding(DXCollectionView.ItemsSourceProperty, new Binding("Item.Predpohyby"));
            radky.ItemTemplate = new DataTemplate(LoadDataTemplate);
            foreach (var caption in new[] { "+", "-" })
            {
                var swipeItem = new DevExpress.XamarinForms.CollectionView.SwipeItem { Caption = caption };
                swipeItem.Tap += SwipeItem_Invoked;
                radky.EndSwipeItems.Add(swipeItem);
            }
            root.Children.Add(radky);

            var popup = new DXPopup
            {
                Margin = new Thickness(10),
                CornerRadius = new CornerRadius(10),
                VerticalAlignment = PopupVerticalAlignment.Center,
                HorizontalAlignment = PopupHorizontalAlignment.Center,
                AllowScrim = true
            };
            popup.SetBinding(DXPopup.IsOpenProperty, new Binding("IsDialogVisible"));

            var dialogLayout = new StackLayout { Padding = new Thickness(20) };

            var warningIcon = new Label
            {
                Text = "\uF071",
                FontFamily = FindResource<string>("IconFont"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 24,
                TextColor = FindResource<Color>("Red"),
                FontAttributes = FontAttributes.Bold
            };
            warningIcon.SetBinding(IsVisibleProperty, new Binding("DialogMessageWarning", converter: anyText));
            dialogLayout.Children.Add(warningIcon);

            var warningLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = FindResource<Color>("Red"),
                FontAttributes = FontAttributes.Bold
            };
            warningLabel.SetBinding(Label.TextProperty, new Binding("DialogMessageWarning"));
            warningLabel.SetBinding(IsVisibleProperty, new Binding("DialogMessageWarning", converter: anyText));
            dialogLayout.Children.Add(warningLabel);

            var messageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10)
            };
            messageLabel.SetBinding(Label.TextProperty, new Binding("DialogMessage"));
            dialogLayout.Children.Add(messageLabel);

            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 40,
                Color = FindResource<Color>("OnSurfaceColor"),
                IsEnabled = true,
                IsRunning = true
            };
            busyIndicator.SetBinding(IsVisibleProperty, new Binding("IsDialogBusy"));
            dialogLayout.Children.Add(busyIndicator);

            var buttonGrid = new Grid
            {
                HeightRequest = 50,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                ColumnSpacing = 20
            };
            buttonGrid.SetBinding(IsVisibleProperty, new Binding("IsDialogBusy", converter: negation));

            var okButton = new SimpleButton
            {
                HorizontalOptions = LayoutOptions.End,
                CornerMode = CornerMode.Round,
                CornerRadius = new CornerRadius(10),
                WidthRequest = 100,
                Text = "ANO",
                BackgroundColor = FindResource<Color>("Green"),
                TextColor = FindResource<Color>("OnGreen")
            };
            Grid.SetColumn(okButton, 0);
            okButton.SetBinding(IsVisibleProperty, new Binding("IsDialogBusy", converter: negation));
            okButton.SetBinding(SimpleButton.CommandProperty, new Binding("DialogOKTapped"));
            buttonGrid.Children.Add(okButton);

            var cancelButton = new SimpleButton
            {
                HorizontalOptions = LayoutOptions.Start,
                CornerMode = CornerMode.Round,
                CornerRadius = new CornerRadius(10),
                WidthRequest = 100,
                Text = "NE",
                BackgroundColor = FindResource<Color>("Red"),
                TextColor = FindResource<Color>("OnRed")
            };
            Grid.SetColumn(cancelButton, 1);
            cancelButton.SetBinding(IsVisibleProperty, new Binding("IsDialogBusy", converter: negation));
            cancelButton.SetBinding(SimpleButton.CommandProperty, new Binding("DialogCancelTapped"));
            buttonGrid.Children.Add(cancelButton);

            dialogLayout.Children.Add(buttonGrid);
            popup.Content = dialogLayout;
            root.Children.Add(popup);

            Content = root;
        }
    }
}
