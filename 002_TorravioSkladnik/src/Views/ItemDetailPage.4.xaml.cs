using Torravio.Skladnik.Core.Models;
using Torravio.Skladnik.Core.ViewModels;
using Alvilia.Sklad.Core;
using Xamarin.Forms;

namespace Torravio.Skladnik.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        private Entry EanEntry;
        private Entry KodDodavateleEntry;
        /// <summary>
        /// Bound one way, so text typed here is never written back through the binding.
        /// </summary>
        private Entry MnozstviHotovoSkladnikEntry;

        public ItemDetailPage()
        {
            try
            {
                // Must run first: it creates EanEntry and KodDodavateleEntry, which are null until
                // then.
                InitializeComponent();
                BindingContextChanged += ItemDetailPage_BindingContextChanged;
                
                // Připojení handlerů událostí pro odesílání přes Enter
                this.EanEntry.Completed += this.OnCompletedEan;
                this.KodDodavateleEntry.Completed += this.OnCompletedCcislo;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"ItemDetailPage: Initialization error: {ex.Message}");
                throw; // Znovu vyhodit, aby se projevila v UI
            }
        }

        /// <summary>
        /// Binding paths resolve against PredPohyb, because the layout's binding context is that
        /// property of the page's view model.
        /// </summary>
        private void InitializeComponent()
        {
            var kodEntry = new Entry { Placeholder = "Kód" };
            kodEntry.SetBinding(Entry.TextProperty, "Produkt.Kod", BindingMode.TwoWay);

            var nazevEntry = new Entry { Placeholder = "Název" };
            nazevEntry.SetBinding(Entry.TextProperty, "Produkt.Nazev", BindingMode.TwoWay);

            this.EanEntry = new Entry { Placeholder = "EAN" };
            this.EanEntry.SetBinding(Entry.TextProperty, "Produkt.EAN", BindingMode.TwoWay);

            this.KodDodavateleEntry = new Entry { Placeholder = "Kód dodavatele" };
            this.KodDodavateleEntry.SetBinding(Entry.TextProperty, "Produkt.KodDodavatele", BindingMode.TwoWay);

            this.MnozstviHotovoSkladnikEntry = new Entry { Placeholder = "Hotovo", Keyboard = Keyboard.Numeric };
            this.MnozstviHotovoSkladnikEntry.SetBinding(Entry.TextProperty, "MnozstviHotovoSkladnik", BindingMode.OneWay);

            var hotovoCelkemLabel = new Label();
            hotovoCelkemLabel.SetBinding(Label.TextProperty, "MnozstviHotovoCelkem", BindingMode.OneWay);
            hotovoCelkemLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("MnozstviHotovoVse"),
                Value = true,
                Setters = { new Setter { Property = Label.TextColorProperty, Value = Color.Green } }
            });

            var pozadovanoEntry = new Entry { Placeholder = "Požadováno", Keyboard = Keyboard.Numeric };
            pozadovanoEntry.SetBinding(Entry.TextProperty, "MnozstviPozadovano", BindingMode.TwoWay);

            var jednotkaEntry = new Entry { Placeholder = "Jednotka" };
            jednotkaEntry.SetBinding(Entry.TextProperty, "Produkt.Jednotka.Kod", BindingMode.TwoWay);

            var sklademLabel = new Label();
            sklademLabel.SetBinding(Label.TextProperty, "MnozstviSkladem", BindingMode.OneWay);

            var pozadovanoCelkemLabel = new Label();
            pozadovanoCelkemLabel.SetBinding(Label.TextProperty, "MnozstviPozadovanoCelkem", BindingMode.OneWay);

            var hotovoVseLabel = new Label { Text = "Hotovo vše", TextColor = Color.Green };
            hotovoVseLabel.SetBinding(VisualElement.IsVisibleProperty, "MnozstviHotovoVse", BindingMode.OneWay);

            var layout = new StackLayout
            {
                Padding = 10,
                Children =
                {
                    new Label { Text = "Kód" }, kodEntry,
                    new Label { Text = "Název" }, nazevEntry,
                    new Label { Text = "EAN" }, this.EanEntry,
                    new Label { Text = "Kód dodavatele" }, this.KodDodavateleEntry,
                    new Label { Text = "Hotovo" }, this.MnozstviHotovoSkladnikEntry,
                    new Label { Text = "Hotovo celkem" }, hotovoCelkemLabel,
                    new Label { Text = "Požadováno" }, pozadovanoEntry,
                    new Label { Text = "Jednotka" }, jednotkaEntry,
                    new Label { Text = "Skladem" }, sklademLabel,
                    new Label { Text = "Požadováno celkem" }, pozadovanoCelkemLabel,
                    hotovoVseLabel
                }
            };
            layout.SetBinding(BindableObject.BindingContextProperty, nameof(ItemDetailPageViewModel.PredPohyb));

            Content = new ScrollView { Content = layout };
        }

        private void ItemDetailPage_BindingContextChanged(object sender, System.EventArgs e)
        {
            if (BindingContext is ItemDetailPageViewModel viewModel)
            {
                // Each newly assigned view model gets this page as ActionsPredPohyb. Contexts of
                // any other type are ignored.
                viewModel.ActionsPredPohyb = this;
            }
        }

        /// <summary>
        /// Throws if BindingContext is not an ItemDetailPageViewModel.
        /// </summary>
        void OnCompletedEan(object sender, System.EventArgs e)
        {
            // 2025-07-15 Neomezuje se ean na uppercase  
            ((ItemDetailPageViewModel)this.BindingContext).updateLinkedData();
            // Linked data is refreshed before focus moves to the next field.
            this.KodDodavateleEntry.Focus();
            
            // Explicitní oznámení změnu vlastnosti pro vynucení aktualizace vazby
            ((ItemDetailPageViewModel)this.BindingContext).NotifyPropertyChanged(
                nameof(ItemDetailPageViewModel.PredPohyb)
            );
            ((ItemDetailPageViewModel)this.BindingContext).NotifyPropertyChanged(
                $"{nameof(ItemDetailPageViewModel.PredPohyb)}.{nameof(wmsPredPohybProduktu.Produkt)}.{nameof(wmsProdukt.EAN)}"
            );
        }

        void OnCompletedCcislo(object sender, System.EventArgs e)
        {
            ((ItemDetailPageViewModel)this.BindingContext).updateLinkedData();
            this.MnozstviHotovoSkladnikEntry.Focus();
            
            ((ItemDetailPageViewModel)this.BindingContext).NotifyPropertyChanged(
                nameof(ItemDetailPageViewModel.PredPohyb)
            );
            ((ItemDetailPageViewModel)this.BindingContext).NotifyPropertyChanged(
                $"{nameof(ItemDetailPageViewModel.PredPohyb)}.{nameof(wmsPredPohybProduktu.Produkt)}.{nameof(wmsProdukt.KodDodavatele)}"
            );
        }
    }
}
