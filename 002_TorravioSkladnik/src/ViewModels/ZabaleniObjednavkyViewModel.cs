/*
 * Splits one warehouse order into parcels and sends it to WMS. Setting ItemId loads the order in
 * the background, and Load then fills the delivery methods and, if there are no parcels yet,
 * creates the method's default count. The chosen method and the parcel count keep Zabaleni in
 * step. Confirming the dialog sends the order, parcels and lines in one call and navigates back on
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Sklad.Core;
using Alvilia.Models;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Torravio.Skladnik.Services;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class ZabaleniObjednavkyViewModel : BaseViewModel<wmsPrikazSkladu>
    {
        public static List<wmsManipulacniJednotka> JednotkyCache;
        public static List<wmsZpusobDodani> ZpusobyDopravyCache;


        public ObservableCollection<wmsZabaleniObjednavky> Zabaleni { get; set; } = new ObservableCollection<wmsZabaleniObjednavky>();

        public ZabaleniObjednavkyViewModel()
        {

        }

        wmsZpusobDodani zpusobDopravy = null;
        /// <summary>
        /// A non-null method narrows Jednotky to the units of its carrier and overwrites carrier
        /// and unit on every parcel. Its default weight fills only parcels still at weight 0, so
        /// weights already entered survive a change of method. Null only clears the choice and
        /// leaves Jednotky and the parcels as they were.
        /// </summary>
        public wmsZpusobDodani ZpusobDopravy
        {
            get => zpusobDopravy;
            set
            {
                zpusobDopravy = value;
                if (value != null)
                {
                    Jednotky = WMS.ManipulacniJednotky.Values.Where(x => x.Prepravce == value.Prepravce).ToList();
                    // Jednotky has a plain setter that raises no change, so the notification is
                    // sent here.
                    OnPropertyChanged(nameof(Jednotky));
                    foreach (wmsZabaleniObjednavky z in Zabaleni)
                    {
                        z.Prepravce = value.Prepravce;
                        z.JednotkaOid = value.JednotkaOid;
                        if (z.Vaha == 0)
                        {
                            if (value.VychoziVahaBaliku.HasValue)
                                z.Vaha = value.VychoziVahaBaliku.Value;
                        }
                    }
                }
                OnPropertyChanged(nameof(ZpusobDopravy));
            }
        }


        wmsZabaleniObjednavky selectedZabaleni;

        int pocet = 0;
        /// <summary>
        /// Keeps Zabaleni.Count equal to the count: raising it appends parcels and lowering it
        /// removes them from the end. An unchanged value returns before any notification, and
        /// negatives become 0. Example: going from 3 to 1 drops parcels 3 and 2, and going from 1
        /// to 3 appends parcels 2 and 3.
        /// </summary>
        public int Pocet
        {
            get => pocet;
            set
            {
                if (pocet == value)
                    return;
                if (value < 0)
                    value = 0;
                pocet = value;
                if (value < Zabaleni.Count)
                {
                    while (Zabaleni.Count > value)
                        Zabaleni.Remove(Zabaleni.Last());
                }
                else
                {
                    // Before Item is loaded new parcels have no WMS. They take numbers 1, 2, 3 and
                    // so on in order. With no delivery method they get ESHOP, unit 0 and weight 0.
                    while (Zabaleni.Count < value)
                        Zabaleni.Add(new wmsZabaleniObjednavky()
                        {
                            WMS = Item?.WMS,
                            Poradi = Zabaleni.Count() + 1,
                            Prepravce = ZpusobDopravy?.Prepravce ?? TypPrepravceEnum.ESHOP,
                            JednotkaOid = ZpusobDopravy?.JednotkaOid ?? 0,
                            Vaha = ZpusobDopravy?.VychoziVahaBaliku ?? 0
                        });
                }
                // A single parcel becomes SelectedZabaleni; any other count, including 0, clears
                // the selection.
                if (value == 1)
                    SelectedZabaleni = Zabaleni.First();
                else
                    SelectedZabaleni = null;

                OnPropertyChanged(nameof(Pocet));
                OnPropertyChanged(nameof(PocetBalikuViceNezJedna));
            }
        }

        public bool PocetBalikuViceNezJedna { get => Pocet > 1; }

        List<wmsZpusobDodani> zpusobyDopravy;
        public List<wmsZpusobDodani> ZpusobyDopravy
        {
            get => zpusobyDopravy;
            set
            {
                zpusobyDopravy = value;
                OnPropertyChanged(nameof(ZpusobyDopravy));
            }
        }

        public List<wmsManipulacniJednotka> Jednotky { get; set; }

        /// <summary>
        /// Does nothing until Item is loaded, because WMS is read from Item.
        /// </summary>
        public void Load()
        {
            if (WMS != null)
            {
                ZpusobyDopravy = WMS.ZpusobyDodani.Values.ToList();
                OnPropertyChanged(nameof(ZpusobyDopravy));
                ZpusobDopravy = WMS.DejZpusobDodani(Item.ZpusobDodaniOid);
                // The backing field is set directly, so existing parcels are counted without the
                // Pocet setter adding or removing any.
                pocet = Zabaleni.Count();
                if (pocet == 1)
                    SelectedZabaleni = Zabaleni.FirstOrDefault();

                // Only an order with no parcels gets the method's default count. A null method
                // compares false through the lifted comparison, so the count stays at 0.
                if (Pocet == 0)
                {
                    if (ZpusobDopravy?.VychoziPocetBaliku > 0)
                    {
                        Pocet = ZpusobDopravy.VychoziPocetBaliku;
                        OnPropertyChanged(nameof(Pocet));

                    }
                }
            }
        }

        public async Task Save()
        {
        }

        public wmsZabaleniObjednavky SelectedZabaleni
        {
            get => selectedZabaleni;
            set
            {
                selectedZabaleni = value;
                OnPropertyChanged(nameof(SelectedZabaleni));
            }
        }

        public int itemId { get; set; }
        /// <summary>
        /// Filled from the navigation query parameter of the same name. The setter starts
        /// LoadItemId without waiting for it, so Item is still unset when the setter returns.
        /// </summary>
        public int ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                itemId = value;
                LoadItemId(value);
            }
        }
        /// <summary>
        /// Fetches the order, then its title, then its delivery method. Any exception ends loading
        /// silently and keeps whatever was assigned before it.
        /// </summary>
        public async void LoadItemId(int itemId)
        {
            try
            {
                Item = await DataStore.GetItemAsync(itemId);
                Title = await DataStore.GetTitleAsync(Item);
                ZpusobDopravy = Item.ZpusobDodani;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilt on each read, with one line per Predpohyby entry holding its product and
        /// requested quantity.
        /// </summary>
        VybaveniRadkuObjednavky[] radky
        {
            get => Item.Predpohyby.Select(x => new VybaveniRadkuObjednavky() { produktOid = x.ProduktOid, mnozstvi = x.MnozstviPozadovano }).ToArray();
        }

        /// <summary>
        /// Sends one package per parcel, with dimensions, weight and unit, and sets
        /// odeslatBalikobot and vystavitFakturu. Returns null on success, after hiding the dialog
        /// and navigating two levels up. Otherwise it returns the result's chyba or the exception's
        /// message.
        /// </summary>
        public override async Task<string> OnDialogConfirmed()
        {
            try
            {
                VyslednekVybaveniObjednavky ret = await Item.WMS.VybaveniObjednavekDodacimiListyAsync(new VybaveniObjednavky()
                {
                    oid = Item.Oid,
                    zpusobDodaniOid = ZpusobDopravy.Oid,
                    Baliky = Zabaleni.Select(x => new ZabaleniObjednavky
                    {
                        delka = x.Delka,
                        sirka = x.Sirka,
                        vyska = x.Vyska,
                        vaha = x.Vaha,
                        manipulacniJednotkaOid = x.JednotkaOid
                    }).ToArray(),
                    Radky = radky,
                    odeslatBalikobot = true,
                    vystavitFakturu = true
                });
                if (ret.ok)
                {
                    IsDialogVisible = false;
                    await Task.Delay(100);
                    await AppShell.GoToAsync("../..");
                    return null;
                }
                else
                    return ret.chyba;
            } 
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Null while Item is unset.
        /// </summary>
        wmsRizenySklad WMS
        {
            get => Item?.WMS;
        }

    }
}
