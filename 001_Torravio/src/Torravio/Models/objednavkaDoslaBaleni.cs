/*
 * Three independent data holders with public auto-properties and no logic: objednavkaDoslaBaleni
 * has the same members and types as inventuraUzivateleHlavicka, predPohybProduktu holds several
 * quantities and integer references for one row, and scanProduktu records one entry with a
 * timestamp and two flags.
 */
namespace Torravio.Models
{
    public class objednavkaDoslaBaleni
    {
        public int Oid { get; set; }
        public string ThisString { get; set; }
        public System.DateTime Datum { get; set; }
        public string Popis { get; set; }
    }

    public class predPohybProduktu
    {
        public int Oid { get; set; }
        public double MnozstviEvidencni { get; set; }
        public double MnozstviSkutecne { get; set; }
        public int ProduktOid { get; set; }
        public int ObjednavkaDoslaOid { get; set; }
        public double Mnozstvi { get; set; }
        public int PocetKrabic { get; set; }
        public int LokaceOid { get; set; }
        public int SerieOid { get; set; }
    }

    public class scanProduktu
    {
        public bool Kontrola { get; set; }
        public int Oid { get; set; }
        /// <summary>
        /// A plain int rather than an object reference, so matching a scan to its predPohybProduktu
        /// row is left to callers.
        /// </summary>
        public int PredPohybProduktuOid { get; set; }
        public int UzivatelOid { get; set; }
        public double Mnozstvi { get; set; }
        public int ProduktOid { get; set; }
        public int KrabiceOid { get; set; }
        public int LokaceOid { get; set; }
        public int SerieOid { get; set; }
        public System.DateTime Datum { get; set; }
        public bool Scanner { get; set; }
    }
}
