/*
 * Data shapes for a header with two row collections and for products with nested entries:
 * inventuraUzivatele links one inventuraUzivateleHlavicka with a sequence of radekInventury and a
 * sequence of radekInventuryUzivatele, and produktInventury carries its krabiceInventury entries.
 * All members are public auto-properties with no behaviour or checks.
 */
using System.Collections.Generic;

namespace Torravio.Models
{
    public class inventuraUzivatele
    {
        public inventuraUzivateleHlavicka inventura { get; set; }
        /// <summary>
        /// These IEnumerable properties have no initialiser, unlike the lists in the feed model, so
        /// they are null until assigned.
        /// </summary>
        public IEnumerable<radekInventury> radky { get; set; }
        public IEnumerable<radekInventuryUzivatele> mobil { get; set; }
    }

    public class inventuraUzivateleHlavicka
    {
        public int Oid { get; set; }
        public string ThisString { get; set; }
        public System.DateTime Datum { get; set; }
        public string Popis { get; set; }
    }

    public class radekInventury
    {
        public int Oid { get; set; }
        /// <summary>
        /// Both quantities are doubles, so fractional amounts fit, while PocetKrabic is a whole
        /// number.
        /// </summary>
        public double MnozstviEvidencni { get; set; }
        public double MnozstviSkutecne { get; set; }
        public int ProduktOid { get; set; }
        public int PocetKrabic { get; set; }
        public int LokaceOid { get; set; }
        public int SerieOid { get; set; }
    }

    public class radekInventuryUzivatele
    {
        public int Oid { get; set; }
        public int InventuraOid { get; set; }
        public int UzivatelOid { get; set; }
        public double MnozstviEvidencni { get; set; }
        public double Mnozstvi { get; set; }
        public int ProduktOid { get; set; }
        public int KrabiceOid { get; set; }
        public int LokaceOid { get; set; }
        public int SerieOid { get; set; }
    }

    public class produktInventury
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string EAN { get; set; }
        public string Nazev { get; set; }
        public string Nazev2 { get; set; }
        public string KodDodavatele { get; set; }
        public double MnozstviSkladem { get; set; }
        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public string ObrazekUrl { get; set; }
        /// <summary>
        /// Also null by default; each krabiceInventury entry holds its own produktOid as a plain
        /// integer.
        /// </summary>
        public IEnumerable<krabiceInventury> Krabice { get; set; }
    }

    public class krabiceInventury
    {
        public int Oid { get; set; }
        public int produktOid { get; set; }
        public string Nazev { get; set; }
        public string EAN { get; set; }
        public int Poradi { get; set; }
    }
}
