/*
 * Shows one order, picked by the ItemId in the Shell query, and drives its dialog actions.
 * LoadItemId fills Item once per instance, from WMS.Prikazy or else DejDodaciList;
 * GetDialogWarning and OnDialogConfirmed need it set. Tapping a product movement stores it in
 * AppData and opens DetailProduktuPage, which reads it back.
 */
using Torravio.Skladnik.Views;
using Alvilia.Sklad.Core;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(ItemType), nameof(ItemType))]
    [QueryProperty(nameof(ItemTitle), nameof(ItemTitle))]
    public class ItemDetailViewModel : BaseViewModel<wmsPrikazSkladu>
    {
        /// <summary>
        /// OnDialogConfirmed compares DialogMessage with this exact text to choose the finishing
        /// branch.
        /// </summary>
        internal const string hlaskadokoncenipraceveskladu = "Opravdu dokončit expedici?";

        bool loaded;
        public int itemId { get; set; }
        public int ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                itemId = value;
            }
        }
        /// <summary>
        /// Warns when the order has a WMS and any of its Predpohyby is not fully handled.
        /// </summary>
        protected override string GetDialogWarning()
        {
            if (Item.WMS != null && Item.Predpohyby.Any(x => !x.MnozstviHotovoVse))
                return "Nemáte potvrzeny všechny produkty.";

            return base.GetDialogWarning();
        }

        /// <summary>
        /// With the finishing text, it completes via DokonciPraciVeSklade and goes back. An order
        /// with a WMS opens BaleniObjednavkyPAge. Otherwise it prints through TiskStitku, hides the
        /// dialog and goes back. A returned error keeps the dialog open for a retry.
        /// </summary>
        public override async Task<string> OnDialogConfirmed()
        {
            if (DialogMessage == hlaskadokoncenipraceveskladu)
            {
                var result = await Item.WMS.DokonciPraciVeSklade(Item);
                if (!result)
                {
                    return result.Chyba;
                }
                await AppShell.GoToAsync("..");
            }
            else if (Item.WMS != null)
            {
                await AppShell.GoToAsync($"{nameof(BaleniObjednavkyPAge)}?{nameof(ItemDetailViewModel.ItemId)}={Item.Oid}");
            }
            else
            {
                var wms = DependencyService.Get<wmsRizenySklad>();
                if (Item != null && wms != null)
                {
                    var result = await wms.TiskStitku(Item.Oid);
                    await Task.Delay(500);
                    if (!result.ok)
                    {
                        return result.chyba;
                    }

                    IsDialogVisible = false;
                    await Task.Delay(100);
                    await AppShell.GoToAsync("..");

                } 
                
            }

            return null;
        }

        

        public string ItemType { get; set; }
        public string ItemTitle { get; set; }

        public async Task LoadItemId()
        {
            // The flag is set before loading, so this instance does not repeat a failed load.
            if (loaded) return;
            loaded = true;
            try
            {
                IsBusy = true;

                var wms = DependencyService.Get<wmsRizenySklad>();
                if (!wms.Prikazy.TryGetValue(ItemId, out var item))
                {
                    item = await wms.DejDodaciList(ItemId);
                }

                if (item != null)
                {
                    // Without ItemType in the query, the concatenation yields just Cislo.
                    Title = ItemType + item.Cislo;
                }

                if (wms != null)
                {
                    await Task.Delay(500);
                    Item = item;
                }
            }
            catch (Exception) { }

            IsBusy = false;
        }
        public Command<wmsPredPohybProduktu> ItemTapped => new Command<wmsPredPohybProduktu>(OnItemSelected);

        private async void OnItemSelected(wmsPredPohybProduktu item)
        {
            if (item == null)
                return;

            // Must be set before navigating, because DetailProduktuViewModel's constructor reads
            // it.
            Services.AppData.Instance.PohybProduktu = item;
            await AppShell.GoToAsync(nameof(DetailProduktuPage));
        }
    }
}
