// Stand-in for the warehouse's WMS server: the HTTP paths wmsRizenySklad calls.
using Alvilia.Models;
using Alvilia.Sklad.Core;
using Torravio.Models;

namespace WmsServer;

public static class Server
{
    public static void Main(string[] args) => Create(args).Run();

    // Each call has its own state, fresh from seed.json; the Stav is in app.Services.
    public static WebApplication Create(string[] args)
    {
        var b = WebApplication.CreateBuilder(args);
        if (b.Configuration["urls"] == null)
            b.WebHost.UseUrls("http://127.0.0.1:5080");
        b.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var s = Stav.Nacti(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        b.Services.AddSingleton(s);
        var app = b.Build();

        // One request at a time, so the state needs no locks.
        var brana = new SemaphoreSlim(1);
        app.Use(async (c, next) => { await brana.WaitAsync(); try { await next(); } finally { brana.Release(); } });

        VyslednekVybaveniObjednavky Tisk(int oid, string tiskarna)
        {
            var dl = s.DodaciListy.Find(d => d.Oid == oid);
            if (dl == null)
                return new() { chyba = $"Dodací list {oid} neexistuje." };
            if (string.IsNullOrWhiteSpace(tiskarna))
                return new() { chyba = "Není zadána tiskárna štítků." };
            var stitek = new Stitek(dl.Cislo, tiskarna, s.Baliky.GetValueOrDefault(oid, 1));
            s.Tisky.Add(stitek);
            Console.WriteLine($"tisk štítků: {stitek.Cislo}, balíků {stitek.Baliku}, na tiskárně {tiskarna}");
            return new() { ok = true };
        }

        bool jeSklad(int skladOid) => skladOid == s.Sklad.Oid;

        app.MapGet("/", () => "WMS " + s.Sklad.Nazev);
        app.MapGet("/wms/jednotky", () => s.Jednotky);
        app.MapGet("/wms/manipulacniJednotky", () => s.ManipulacniJednotky);
        app.MapGet("/wms/zpusobyDodani", () => s.ZpusobyDodani);
        app.MapGet("/wms/typyPreprav", () => s.TypyPreprav);

        app.MapGet("/wms/praceVeSklade", (int skladOid) =>
        {
            var prikazy = s.Prikazy.Where(p => jeSklad(skladOid)).ToArray();
            var pp = s.Predpohyby.Where(x => prikazy.Any(p => p.Oid == x.PrikazOid)).ToArray();
            return new wmsPraceVeSklade
            {
                Prikazy = prikazy,
                Predpohyby = pp,
                Katalog = s.Katalog(pp),
                Scanner = s.Scanner.Where(x => prikazy.Any(p => p.Oid == x.PrikazOid)).ToArray()
            };
        });
        app.MapGet("/wms/katalog", (int prikazOid, int skladOid) =>
            s.Katalog(s.Predpohyby.Where(x => x.PrikazOid == prikazOid && jeSklad(skladOid))));
        app.MapGet("/wms/predpohyby", (int prikazOid) => s.Predpohyby.Where(x => x.PrikazOid == prikazOid));
        app.MapGet("/wms/scanner", (int prikazOid) => s.Scanner.Where(x => x.PrikazOid == prikazOid));

        app.MapGet("/wms/scan", (string barcode) => new vyhledanyProdukt
        {
            kod = barcode,
            produktOid = s.Produkty.Find(p => p.EAN == barcode || p.Kod == barcode)?.Oid ?? 0
        });

        // A new scan (Oid 0) gets an Oid; quantity 0 removes the scan.
        app.MapPost("/wms/scanner", (wmsScanProduktu x) =>
        {
            var chyba = s.Otevreny(x.PrikazOid) == null ? $"Příkaz {x.PrikazOid} neexistuje nebo je uzavřen."
                : !s.Predpohyby.Any(p => p.PrikazOid == x.PrikazOid && p.ProduktOid == x.ProduktOid) ? $"Produkt {x.ProduktOid} není na příkazu."
                : !s.Uzivatele.Any(u => u.Oid == x.UzivatelOid) ? $"Neznámý skladník {x.UzivatelOid}."
                : x.Oid > 0 && s.Scanner.RemoveAll(y => y.Oid == x.Oid) == 0 ? $"Sken {x.Oid} neexistuje." : null;
            if (chyba != null)
                return new wmsVysledekOperace { Chyba = chyba };
            if (x.Mnozstvi > 0)
            {
                if (x.Oid == 0)
                    x.Oid = s.NoveOid();
                s.Scanner.Add(x);
            }
            return new wmsVysledekOperace { Ok = true, Oid = x.Oid };
        });

        app.MapPost("/wms/pracevesklade", (wmsPrikazSkladu x) =>
            s.Prikazy.Remove(s.Otevreny(x.Oid))
                ? new wmsVysledekOperace { Ok = true, Oid = x.Oid }
                : new wmsVysledekOperace { Chyba = $"Příkaz {x.Oid} neexistuje nebo je uzavřen." });

        // Makes the order's delivery note, closes the order and prints the note's labels.
        app.MapPost("/wms/objednavky", (VybaveniObjednavky v) =>
        {
            var p = s.Otevreny(v.oid);
            var z = s.ZpusobyDodani.Find(x => x.Oid == v.zpusobDodaniOid);
            var chyba = p == null ? $"Objednávka {v.oid} neexistuje nebo je uzavřena."
                : z == null ? $"Neznámý způsob dodání {v.zpusobDodaniOid}."
                : !(v.Baliky?.Length > 0) ? "Objednávka nemá žádný balík."
                : string.IsNullOrWhiteSpace(v.tiskStitku) ? "Není zadána tiskárna štítků." : null;
            if (chyba != null)
                return new VyslednekVybaveniObjednavky { chyba = chyba };
            var dl = new wmsPrikazSkladu
            {
                Oid = s.NoveOid(),
                Datum = DateTime.Now,
                Adresa = p.Adresa,
                Typ = wmsTypPraceVeSkladuEnum.Expedice,
                ZpusobDodaniOid = z.Oid,
                ZpusobDodani = z
            };
            dl.Cislo = "DL" + dl.Oid;
            s.DodaciListy.Add(dl);
            s.Baliky[dl.Oid] = v.Baliky.Length;
            s.Prikazy.Remove(p);
            return Tisk(dl.Oid, v.tiskStitku);
        });

        app.MapGet("/wms/tiskStitku", (int dokladOid, string printerName = null) => Tisk(dokladOid, printerName));

        app.MapGet("/wms/dodaciListy", (int skladOid, string filter = null, int? dokladOid = null) =>
            s.DodaciListy.Where(d => jeSklad(skladOid) && (dokladOid == null || d.Oid == dokladOid) && Stav.Obsahuje(d, filter)));
        app.MapGet("/wms/prikazy", (string filter = null) => s.Prikazy.Where(p => Stav.Obsahuje(p, filter)));

        return app;
    }
}
