/*
 * Code-behind for a page that lists order packaging entries, backed by a
 * ZabaleniObjednavkyViewModel created in the constructor and reloaded each time the page appears.
 * Tapping a row selects its entry and opens the POPUP drawer. Drawer buttons clear the selection,
 * step Pocet up or down, or ask for confirmation before finishing the order.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Torravio.Skladnik.ViewModels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaleniObjednavkyPAge : ContentPage
    {
        /// <summary>
        /// Same instance as the BindingContext unless that is reassigned; some handlers use this
        /// field and others read BindingContext.
        /// </summary>
        private ZabaleniObjednavkyViewModel zvm;

        public BaleniObjednavkyPAge()
        {
            InitializeComponent();
            this.BindingContext = zvm = new ZabaleniObjednavkyViewModel();
        }
        private void dokoncit()
        {
            ZabaleniObjednavkyViewModel zabaleniObjednavkyViewModel = this.BindingContext as ZabaleniObjednavkyViewModel;
            if (zabaleniObjednavkyViewModel != null)
            {
                zabaleniObjednavkyViewModel.ShowDialog("Opravdu dokončit objednávku?");
            }
        }
        protected override void OnAppearing()
        {
            // Load runs on every appearance, before the base handler.
            zvm.Load();
            base.OnAppearing();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid != null)
            {
                // The tapped Grid's grandparent is expected to be a SwipeView; if it is open, the
                // tap only closes it and selects nothing.
                SwipeView swV = grid.Parent?.Parent as SwipeView;

                if (swV != null && ((ISwipeViewController)swV).IsOpen)
                {
                    swV.Close();
                    return;
                }
            }


            if (this.BindingContext is ZabaleniObjednavkyViewModel)
            {

                try
                {
                   
                    var ss = sender as BindableObject;
                    if (ss != null)
                    {
                        // Only an element bound to a wmsZabaleniObjednavky selects an entry; any
                        // other binding leaves the selection and drawer unchanged.
                        var bb = ss.BindingContext as Alvilia.Sklad.Core.wmsZabaleniObjednavky;
                        if (bb != null)
                        {
                            zvm.SelectedZabaleni = bb;
                            POPUP.IsDrawerOpened = true;
                        }


                    }



                }
                catch(Exception ){ }

               
            }

        }

        private void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            POPUP.IsDrawerOpened = true;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Resets to a new empty entry, so opening the drawer from the floating button then
            // shows a blank entry.
            zvm.SelectedZabaleni = new Alvilia.Sklad.Core.wmsZabaleniObjednavky();
            POPUP.IsDrawerOpened = false;
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
            dokoncit();
        }

        private void AXTextEdit_Focused(object sender, FocusEventArgs e)
        {
            DevExpress.XamarinForms.Editors.TextEditBase te = sender as DevExpress.XamarinForms.Editors.TextEditBase;
            if (te != null)
            {
                // Queued on the main thread rather than run inline, so SelectAll happens after the
                // Focused handler returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    te.SelectAll();
                });
            }
        }

        private void Button_Clicked_2(object sender, EventArgs e)
        {
            Button bt = sender as Button;
            if (bt != null)
            {
                ZabaleniObjednavkyViewModel zabaleniObjednavkyViewModel = this.BindingContext as ZabaleniObjednavkyViewModel;
                if (zabaleniObjednavkyViewModel != null)
                {

                    // A button whose text is exactly "+" increments Pocet; any other text
                    // decrements it, with no bound checked here.
                    if (bt.Text == "+")
                        zabaleniObjednavkyViewModel.Pocet++;
                    else
                        zabaleniObjednavkyViewModel.Pocet--;
                }
            }
        }
    }
}
