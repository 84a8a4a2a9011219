// Stand-in for the warehouse's WMS server: its state, loaded from seed.json and kept in memory.
using System.Text.Json;
using System.Text.Json.Serialization;
using Alvilia.Sklad.Core;

namespace WmsServer;

public record Stitek(string Cislo, string Tiskarna, int Baliku);

public class Stav
{
    int posledniOid;

    public wmsSklad Sklad { get; set; }
    public List<wmsUzivatel> Uzivatele { get; set; }
    public List<wmsJednotka> Jednotky { get; set; }
    public List<wmsManipulacniJednotka> ManipulacniJednotky { get; set; }
    public List<wmsZpusobDodani> ZpusobyDodani { get; set; }
    public List<wmsTypPrepravy> TypyPreprav { get; set; }
    public List<wmsProdukt> Produkty { get; set; }
    // Open orders only; closing one removes it.
    public List<wmsPrikazSkladu> Prikazy { get; set; }
    public List<wmsPredPohybProduktu> Predpohyby { get; set; }
    public List<wmsScanProduktu> Scanner { get; set; }
    public List<wmsPrikazSkladu> DodaciListy { get; set; }
    // Parcel count per delivery note.
    public Dictionary<int, int> Baliky { get; set; }
    public List<Stitek> Tisky { get; } = new();

    public static Stav Nacti(string soubor)
    {
        var s = JsonSerializer.Deserialize<Stav>(File.ReadAllText(soubor),
            new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip, Converters = { new JsonStringEnumConverter() } });
        foreach (var d in s.DodaciListy)
            d.ZpusobDodani = s.ZpusobyDodani.Find(z => z.Oid == d.ZpusobDodaniOid);
        s.posledniOid = s.Scanner.Select(x => x.Oid).Concat(s.DodaciListy.Select(x => x.Oid)).Max();
        return s;
    }

    public int NoveOid() => ++posledniOid;

    public wmsPrikazSkladu Otevreny(int oid) => Prikazy.Find(p => p.Oid == oid);

    public wmsProdukt[] Katalog(IEnumerable<wmsPredPohybProduktu> pp) =>
        Produkty.Where(x => pp.Any(y => y.ProduktOid == x.Oid)).ToArray();

    public static bool Obsahuje(wmsPrikazSkladu p, string filter) => string.IsNullOrEmpty(filter)
        || p.Cislo?.Contains(filter, StringComparison.OrdinalIgnoreCase) == true
        || p.Adresa?.Contains(filter, StringComparison.OrdinalIgnoreCase) == true;
}
