/*
 * Page code-behind that creates its view model and looks up a barcode reader and other services
 * through DependencyService. While the page is visible, each scanned code goes to the view model's
 * BarcodeRead. Tapping a text editor's clear icon sets the editor to "0" rather than leaving it
 * empty.
 */
using System;

using Torravio.Skladnik.ViewModels;
using System.ComponentModel;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alvilia.Sklad.Core;

namespace Torravio.Skladnik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailProduktuPage : ContentPage
    {
        /// <summary>
        /// Stays null when no reader implementation is registered, so the lifecycle methods check
        /// it before subscribing.
        /// </summary>
        IBarcodeReaderService zebra;
        IBeeping beeping;
        wmsRizenySklad wms;

        public DetailProduktuPage()
        {
            InitializeComponent();
            BindingContext = new DetailProduktuViewModel();

            zebra = DependencyService.Get<IBarcodeReaderService>();
            beeping = DependencyService.Get<IBeeping>();

            wms = DependencyService.Get<wmsRizenySklad>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (zebra != null)
            {
                zebra.BarcodeRead += Zebra_BarcodeRead;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (zebra != null)
            {
                // Unsubscribing stops a hidden page from handling scans and avoids a second
                // subscription on the next OnAppearing.
                zebra.BarcodeRead -= Zebra_BarcodeRead;
            }
        }
        private async void Zebra_BarcodeRead(Barcode barcode)
        {
            // If BindingContext is not this view model type, the cast yields null and the scan is
            // ignored.
            var vm = BindingContext as DetailProduktuViewModel;
            if (vm != null)
            {
                await vm.BarcodeRead(barcode.Code);
            }
        }

        private void TextEdit_ClearIconClicked(object sender, HandledEventArgs e)
        {
            var item = sender as TextEdit;
            if (item != null)
            {
                item.Text = "0";
                // Position 1 puts the caret just after the single "0" character.
                item.CursorPosition = 1;
                // Marking the event handled stops the editor's default clear, so "0" remains.
                e.Handled = true;
            }
        }
    }
}
