/*
 * Plain data holders with only public auto-properties and no behaviour: VybaveniObjednavky groups
 * integer references, two flags, two strings and two arrays, one of VybaveniRadkuObjednavky rows
 * and one of ZabaleniObjednavky entries, while VyslednekVybaveniObjednavky pairs a flag with a
 * string. Nothing here checks or fills a value.
 */
namespace Alvilia.Models
{
    public class VybaveniObjednavky
    {
        public int oid { get; set; }
        public int skladnikOid { get; set; }
        public int skladOid { get; set; }
        public int zpusobDodaniOid { get; set; }
        public int typPrepravyOid { get; set; }
        public bool vystavitFakturu { get; set; }
        public bool odeslatBalikobot { get; set; }
        public string tiskStitku { get; set; }
        public string tisktFaktury { get; set; }
        /// <summary>
        /// Neither array has an initialiser, so Radky and Baliky stay null until a caller assigns
        /// them.
        /// </summary>
        public VybaveniRadkuObjednavky[] Radky { get; set; }
        public ZabaleniObjednavky[] Baliky { get; set; }
    }

    public class VybaveniRadkuObjednavky
    {
        public int lokace { get; set; }
        public int produktOid { get; set; }
        public double mnozstvi { get; set; }
    }

    public class ZabaleniObjednavky
    {
        public double vaha { get; set; }
        public int manipulacniJednotkaOid { get; set; }
        public double vyska { get; set; }
        public double sirka { get; set; }
        public double delka { get; set; }
    }

    public class VyslednekVybaveniObjednavky
    {
        public bool ok { get; set; }
        public string chyba { get; set; }
    }
}
