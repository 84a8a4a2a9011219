/*
 * Data-transfer types for the warehouse core, serialized with System.Text.Json. Each class holds
 * plain values keyed by Oid. The WMS back-reference is marked JsonIgnore, so it is never written
 * or read and must be assigned after deserialization. wmsProdukt resolves its unit through that
 * reference.
 */
using System.Text.Json.Serialization;

namespace Alvilia.Sklad.Core
{
    /// <summary>
    /// Without a string converter, System.Text.Json writes these as their underlying numbers, so
    /// reordering the members changes the serialized values.
    /// </summary>
    public enum TypPrepravceEnum { ESHOP, PPL, DPD }

    public enum wmsTypPraceVeSkladuEnum { Vychystani, Expedice }

    public class wmsProdukt
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
        public string EAN { get; set; }
        public string KodDodavatele { get; set; }
        public int JednotkaOid { get; set; }
        /// <summary>
        /// Looked up on every read from WMS by JednotkaOid. It gives null while WMS is unset, and
        /// it is left out of JSON so only the Oid travels.
        /// </summary>
        [JsonIgnore]
        public wmsJednotka Jednotka => WMS?.DejJednotku(JednotkaOid);
        public double ZustatekMnozstvi { get; set; }
        /// <summary>
        /// Stock per location.
        /// </summary>
        public wmsLokace[] Lokace { get; set; } = new wmsLokace[0];
        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }
    }

    public class wmsLokace
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
        public double ZustatekMnozstvi { get; set; }
    }

    public class wmsJednotka
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }
    }

    public class wmsManipulacniJednotka
    {
        public int Oid { get; set; }
        public string Nazev { get; set; }
        public string ThisString { get; set; }
        public TypPrepravceEnum Prepravce { get; set; }
        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }
    }

    public class wmsZpusobDodani
    {
        public int Oid { get; set; }
        public string Nazev { get; set; }
        public TypPrepravceEnum Prepravce { get; set; }
        public int JednotkaOid { get; set; }
        /// <summary>
        /// Nullable, so a delivery method can have no default parcel weight, whereas
        /// VychoziPocetBaliku falls back to 0.
        /// </summary>
        public double? VychoziVahaBaliku { get; set; }
        public int VychoziPocetBaliku { get; set; }
        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }
    }

    public class wmsTypPrepravy
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
        [JsonIgnore]
        public wmsRizenySklad WMS { get; set; }
    }

    public class wmsSklad
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
    }

    public class wmsUzivatel
    {
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
    }
}
