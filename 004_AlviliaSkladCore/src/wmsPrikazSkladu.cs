using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Serialization;
using Torravio.Models;

namespace Alvilia.Sklad.Core
{
    /// <summary>
    /// Data of an order that tells its WMS of every change (wmsRizenySklad.OnObjectChanged).
    /// </summary>
    public abstract class DataPrikazu : INotifyPropertyChanged
    {
        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var e = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, e);
            WMS?.OnObjectChanged(this, e);
        }
    }

    /// <summary>
    /// A work order, or a delivery note (a note comes without WMS).
    /// </summary>
    public class wmsPrikazSkladu
    {
        wmsZpusobDodani zpusobDodani;

        public int Oid { get; set; }
        public string Cislo { get; set; }
        public DateTime Datum { get; set; }
        public string Adresa { get; set; }
        public wmsTypPraceVeSkladuEnum Typ { get; set; }
        public int ZpusobDodaniOid { get; set; }
        /// <summary>
        /// Sent with a delivery note; an order of the WMS finds it in ZpusobyDodani.
        /// </summary>
        public wmsZpusobDodani ZpusobDodani
        {
            get => zpusobDodani ?? WMS?.DejZpusobDodani(ZpusobDodaniOid);
            set => zpusobDodani = value;
        }

        /// <summary>
        /// The order's lines, the instances held by WMS.Predpohyby; none without WMS.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<wmsPredPohybProduktu> Predpohyby =>
            WMS != null && WMS.Predpohyby.TryGetValue(Oid, out var dict) ? dict.Values : Enumerable.Empty<wmsPredPohybProduktu>();

        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }
    }

    /// <summary>
    /// A line of an order: a product and the quantity the order requires.
    /// </summary>
    public class wmsPredPohybProduktu : DataPrikazu
    {
        public int Oid { get; set; }
        public int PrikazOid { get; set; }
        public int ProduktOid { get; set; }
        public double MnozstviPozadovano { get; set; }

        [JsonIgnore]
        public wmsPrikazSkladu Prikaz => WMS != null && WMS.Prikazy.TryGetValue(PrikazOid, out var prikaz) ? prikaz : null;
        [JsonIgnore]
        public wmsProdukt Produkt => WMS?.DejProdukt(ProduktOid);

        /// <summary>
        /// This storekeeper's scan of the product in the order.
        /// </summary>
        [JsonIgnore]
        public double MnozstviHotovoSkladnik => WMS?.DejScanProdukt(ProduktOid, PrikazOid)?.Mnozstvi ?? 0;

        /// <summary>
        /// Every storekeeper's scans of the product in the order; a line of no order (PrikazOid 0)
        /// sums all scans of the product.
        /// </summary>
        [JsonIgnore]
        public double MnozstviHotovoCelkem
        {
            get
            {
                Dictionary<int, wmsScanProduktu> dict = null;
                if (WMS == null || !(PrikazOid > 0 ? WMS.Scanner.TryGetValue(PrikazOid, out dict) : WMS.ScannerPodleProduktu.TryGetValue(ProduktOid, out dict)))
                    return 0;
                return dict.Values.Where(x => x.ProduktOid == ProduktOid).Sum(x => x.Mnozstvi);
            }
        }

        [JsonIgnore]
        public bool MnozstviHotovoVse => MnozstviHotovoCelkem >= MnozstviPozadovano;
        [JsonIgnore]
        public double MnozstviSkladem => WMS?.DejZustatek(ProduktOid) ?? 0;

        /// <summary>
        /// Required over all loaded orders.
        /// </summary>
        [JsonIgnore]
        public double MnozstviPozadovanoCelkem =>
            WMS != null && WMS.PredpohybyPodleProduktu.TryGetValue(ProduktOid, out var dict) ? dict.Values.Sum(x => x.MnozstviPozadovano) : 0;

        public void AfterProduktScanned()
        {
            OnPropertyChanged(nameof(MnozstviHotovoSkladnik));
            OnPropertyChanged(nameof(MnozstviHotovoCelkem));
            OnPropertyChanged(nameof(MnozstviHotovoVse));
            OnPropertyChanged(nameof(MnozstviSkladem));
        }
    }

    public class wmsScanProduktu : scanProduktu
    {
        public int PrikazOid { get; set; }
        public int ZLokaceOid { get; set; }

        [JsonIgnore]
        public wmsPrikazSkladu Prikaz => WMS != null && WMS.Prikazy.TryGetValue(PrikazOid, out var prikaz) ? prikaz : null;
        [JsonIgnore]
        public wmsProdukt Produkt => WMS?.DejProdukt(ProduktOid);
        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }
    }

    /// <summary>
    /// A parcel being packed.
    /// </summary>
    public class wmsZabaleniObjednavky : DataPrikazu
    {
        int poradi, jednotkaOid;
        TypPrepravceEnum prepravce;
        double vaha, delka, sirka, vyska;

        public int Poradi { get => poradi; set { poradi = value; OnPropertyChanged(nameof(Poradi)); } }
        public TypPrepravceEnum Prepravce { get => prepravce; set { prepravce = value; OnPropertyChanged(nameof(Prepravce)); } }
        public int JednotkaOid
        {
            get => jednotkaOid;
            set
            {
                jednotkaOid = value;
                OnPropertyChanged(nameof(JednotkaOid));
                OnPropertyChanged(nameof(MJ));
                OnPropertyChanged(nameof(Nazev));
            }
        }
        public wmsManipulacniJednotka MJ { get => WMS?.DejMJ(JednotkaOid); set => JednotkaOid = value?.Oid ?? 0; }
        public string Nazev => MJ?.Nazev;
        public double Vaha { get => vaha; set { vaha = value; OnPropertyChanged(nameof(Vaha)); } }
        public double Delka { get => delka; set { delka = value; OnPropertyChanged(nameof(Delka)); } }
        public double Sirka { get => sirka; set { sirka = value; OnPropertyChanged(nameof(Sirka)); } }
        public double Vyska { get => vyska; set { vyska = value; OnPropertyChanged(nameof(Vyska)); } }
    }

    public class wmsPraceVeSklade
    {
        public wmsPrikazSkladu[] Prikazy { get; set; }
        public wmsProdukt[] Katalog { get; set; }
        public wmsPredPohybProduktu[] Predpohyby { get; set; }
        public wmsScanProduktu[] Scanner { get; set; }
    }

    /// <summary>
    /// Reads as a bool: true when Ok (null is false).
    /// </summary>
    public class wmsVysledekOperace
    {
        public bool Ok { get; set; }
        public int Oid { get; set; }
        public string Chyba { get; set; }

        public static implicit operator bool(wmsVysledekOperace vysledek) => vysledek != null && vysledek.Ok;
        public static implicit operator wmsVysledekOperace(bool ok) => new wmsVysledekOperace { Ok = ok };
    }
}
