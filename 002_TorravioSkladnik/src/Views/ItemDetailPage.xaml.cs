/*
 * Shows one warehouse work item with its product rows and records done quantities, either from
 * barcode scans or from row gestures. The constructor gets the scanner, beeper and warehouse
 * services from DependencyService. OnAppearing loads the item through the view model and then
 * subscribes to scans, and OnDisappearing unsubscribes. A scan is resolved by the warehouse
 * service, matched to a row by product id and counted by one, and a beep pattern reports the
 * outcome. The toolbar handler either asks for confirmation or opens the packing page.
 */
using Torravio.Models;
using Torravio.Skladnik.Services;
using Torravio.Skladnik.ViewModels;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using Alvilia.Sklad.Core;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Torravio.Skladnik.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        private IBarcodeReaderService zebra;  
        private IBeeping beeping;
        private wmsRizenySklad wms;
        /// <summary>
        /// Set while a scan is being processed and cleared in finally, so a barcode that arrives
        /// meanwhile is dropped, not queued.
        /// </summary>
        private bool scanning;
        /// <summary>
        /// Lets OnAppearing check after its await whether the page has been hidden in the meantime.
        /// </summary>
        private bool shown;

        public ItemDetailPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ItemDetailViewModel();

            zebra = DependencyService.Get<IBarcodeReaderService>();  //Zebra DotNet SDK pro skenování
            beeping = DependencyService.Get<IBeeping>();
            // DependencyService.Get returns null when nothing is registered, which is why the
            // scanner is checked before subscribing.
            wms =  DependencyService.Get<wmsRizenySklad>();
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            shown = true;

            if (BindingContext is ItemDetailViewModel viewModel)
            {
                viewModel.Title = viewModel.ItemTitle;
                
                await viewModel.LoadItemId();

            }

            // The scanner service may be missing, so the handler is attached only when one exists.
            // It is attached after LoadItemId finishes, so scans during loading are not received,
            // and only while the page is still shown, once however often it appeared meanwhile.
            if (zebra != null && shown)
            {
                // Removing before adding keeps a single subscription even if OnAppearing runs
                // twice without OnDisappearing in between.
                zebra.BarcodeRead -= Zebra_BarcodeRead;
                zebra.BarcodeRead += Zebra_BarcodeRead;
            }

        }

        //Zebra DotNet SDK pro skenování
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            shown = false;
            if (zebra != null) zebra.BarcodeRead -= Zebra_BarcodeRead;
        }


        //Zebra DotNet SDK pro skenování
        private async void Zebra_BarcodeRead(Barcode barcode)
        {
            // Guards against overlapping scans while the previous lookup or write is still
            // awaited.
            if (scanning) return;
            try
            {
                if (BindingContext is ItemDetailViewModel model)
                {
                    scanning = true;
                    var barcodeData = await wms.ScanAsync(barcode.Code); //vrati assortmentid a produktid

                    // If the lookup returns null, the lifted comparison is false and control falls
                    // through to the not-found beep.
                    if (barcodeData?.produktOid > 0) //Pokud je nalezen produkt
                    {
                        var pp = model.Item.Predpohyby.FirstOrDefault(x => x.ProduktOid == barcodeData.produktOid);
                        if (pp != null) //Kontrola existence predpohybu s id produktu
                        {
                            // Example: requested 5 and done 5 means the row is complete, so there
                            // are two beeps and nothing is written. Requested 5 and done 3 writes
                            // a delta of +1.
                            if (pp.MnozstviPozadovano <= pp.MnozstviHotovoCelkem)//Kontrola existence požadovaného množství daného produktu
                            {
                                beeping.Beep(2, false); // zvuková notifikace s přestávkou
                            }
                            else if (!await pp.WMS.ZapisScanDelta(pp,1)) //zapsani skenovani
                            {
                                beeping.Beep(1, true); // chybova notifikace bez přestávky
                            }
                            else
                            {
                                beeping.Beep(1, false); // zvuková notifikace bez přestávky
                            }

                            /// Srolování a fokus omyté stejné položky
                            radky.SelectedItem = pp;
                            // Selection and scrolling happen for all three outcomes of a matched
                            // row, so the operator sees which row the scan hit.
                            radky.ScrollTo(radky.FindItemHandle(pp));

                            // Skips the not-found error beep below.
                            return;
                        }
                    }
                    // nenalezen produkt
                    beeping.Beep(1, true); // chybova notifikace bez přestávky

                }
            }
            catch (Exception)
            {
                // Any failure in lookup or write ends in the error beep and does not leave the
                // async void handler.
                beeping.Beep(1, true);// chybova notifikace bez přestávky
            }
            finally
            {
                scanning = false;
            }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (BindingContext is ItemDetailViewModel model)
            {
                // Dispatch items, or items with a delivery method, go down the label path. Other
                // items get the finish question.
                if (model.Item.Typ == wmsTypPraceVeSkladuEnum.Expedice || model.Item.ZpusobDodaniOid > 0)
                {
                    // Confirmation is asked when there is no warehouse service or when any row is
                    // not fully done. Only when every row is done does it navigate, passing the
                    // item's Oid as the ItemId query parameter.
                    if (model.Item.WMS == null) model.ShowDialog("Opravdu vytisknout štítky?");//Vypsat dotaz opravdu vytisknout
                    else if (model.Item.Predpohyby.Any(x => !x.MnozstviHotovoVse)) 
                        model.ShowDialog("Opravdu vytisknout štítky?");//Vypsat dotaz opravdu vytisknout 
                    else await AppShell.GoToAsync($"{nameof(BaleniObjednavkyPAge)}?{nameof(ZabaleniObjednavkyViewModel.ItemId)}={model.Item.Oid}"); 
                }
                else  model.ShowDialog(ItemDetailViewModel.hlaskadokoncenipraceveskladu);//Vypsat dotaz opravdu dokončit
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (sender is Xamarin.Forms.SwipeItem sq && sq.BindingContext  is wmsPredPohybProduktu pp && pp.WMS is not null)
            {
                // The captions are tested independently, and any other text does nothing.
                if (sq.Text == "+") await pp.WMS.ZapisScanDelta(pp,1);
                if (sq.Text == "-") await pp.WMS.ZapisScanDelta(pp,-1);
                // Passes requested minus done. Example: 10 requested and 4 done gives 6, and a row
                // with more done than requested gives a negative value.
                if (sq.Text == "all") await pp.WMS.ZapisScan(pp,Convert.ToInt32(pp.MnozstviPozadovano - pp.MnozstviHotovoCelkem));
            }
        }

        private async void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender is CheckBox cb && cb.BindingContext is wmsPredPohybProduktu pp && pp.WMS is not null)
            {
                // Checking passes the remaining difference, and unchecking passes 0.
                if (e.Value)
                    await pp.WMS.ZapisScan(pp,Convert.ToInt32(pp.MnozstviPozadovano - pp.MnozstviHotovoCelkem));
                else 
                    await pp.WMS.ZapisScan(pp,0);
            }
        }

        private async void CheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is SimpleButton cb && cb.BindingContext is wmsPredPohybProduktu pp && pp.WMS is not null)
            {
                // An unfinished row gets the remainder as a delta only when requested exceeds
                // done. For example, 8 requested and 3 done gives +5. A finished row is written as
                // 0.
                if (!pp.MnozstviHotovoVse)
                {
                    if (pp.MnozstviPozadovano > pp.MnozstviHotovoCelkem)
                        await pp.WMS.ZapisScanDelta(pp,Convert.ToInt32(pp.MnozstviPozadovano - pp.MnozstviHotovoCelkem));
                }
                else
                    await pp.WMS.ZapisScan(pp,0); 
            }
        }

        private async void SwipeItem_Invoked(object sender, SwipeItemTapEventArgs e)
        {
            // Takes the row from the event's Item rather than the sender's BindingContext, and
            // handles only + and -.
            if (sender is DevExpress.XamarinForms.CollectionView.SwipeItem sq && e.Item is wmsPredPohybProduktu pp && pp.WMS is not null)
            {
                if (sq.Caption == "+") await pp.WMS.ZapisScanDelta(pp,1);
                if (sq.Caption == "-") await pp.WMS.ZapisScanDelta(pp,-1);
            }
        }
    }
}
