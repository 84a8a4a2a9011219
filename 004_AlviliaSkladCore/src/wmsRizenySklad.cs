/*
 * Client-side cache and HTTP gateway for a warehouse service. Nastav points a lazily created
 * HttpClient at the server and checks that it answers with OK. It then loads units, handling
 * units, delivery methods and transport types into dictionaries keyed by Oid. DejPraciVeSklade
 * replaces the orders and the catalog and rebuilds the scan and pre-movement indexes; DejPrikaz
 * with reload merges one order's catalog rows, pre-movements and scans into them. Scan writes go
 * through ZapisScan, which finds or creates the current user's scan, clamps and posts it in
 * ZapisScanInternal, then updates the indexes. Sklad and Uzivatel are set by Nastav and are
 * dereferenced by several server calls and by the scan lookup, so Nastav must succeed first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Torravio.Models;
using Alvilia.Models;

namespace Alvilia.Sklad.Core
{
    public class wmsRizenySklad
    {
        /// <summary>
        /// True only after the last setup run got an OK status and loaded every lookup table.
        /// Nastav clears it before retrying, so a failed reconfiguration reports false.
        /// </summary>
        bool nastaven;

        /// <summary>
        /// Replaced wholesale by DejPraciVeSklade and extended in place by DejPrikaz with reload.
        /// </summary>
        public Dictionary<int, wmsProdukt> Katalog { get; set; } = new Dictionary<int, wmsProdukt>();
        public Dictionary<int, wmsZpusobDodani> ZpusobyDodani { get; set; } = new Dictionary<int, wmsZpusobDodani>();
        public Dictionary<int, wmsTypPrepravy> TypyPreprav { get; set; } = new Dictionary<int, wmsTypPrepravy>();
        public Dictionary<int, wmsManipulacniJednotka> ManipulacniJednotky { get; set; } = new Dictionary<int, wmsManipulacniJednotka>();
        public Dictionary<int, wmsJednotka> Jednotky { get; set; } = new Dictionary<int, wmsJednotka>();

        public Dictionary<int, Dictionary<int, wmsScanProduktu>> Scanner { get; set; } = new Dictionary<int, Dictionary<int, wmsScanProduktu>>();
        public Dictionary<int, Dictionary<int, wmsScanProduktu>> ScannerPodleProduktu { get; set; } = new Dictionary<int, Dictionary<int, wmsScanProduktu>>();
        /// <summary>
        /// Pre-movements keyed by order Oid, then pre-movement Oid. PredpohybyPodleProduktu holds
        /// the same objects keyed by product Oid.
        /// </summary>
        public Dictionary<int, Dictionary<int, wmsPredPohybProduktu>> Predpohyby { get; set; } = new Dictionary<int, Dictionary<int, wmsPredPohybProduktu>>();
        public Dictionary<int, Dictionary<int, wmsPredPohybProduktu>> PredpohybyPodleProduktu { get; set; } = new Dictionary<int, Dictionary<int, wmsPredPohybProduktu>>();
        public Dictionary<int, wmsLokace> Lokace { get; set; } = new Dictionary<int, wmsLokace>();

        /// <summary>
        /// Orders by Oid. DejPrikazy upserts into it and DejPraciVeSklade replaces it. The
        /// add-to-collection methods skip pre-movements, and leave scans out of the order index,
        /// when their order is not here, so orders must be loaded before their scans.
        /// </summary>
        public Dictionary<int, wmsPrikazSkladu> Prikazy = new Dictionary<int, wmsPrikazSkladu>();

        string baseAddress = "https://wms-test.example";
        string labelPrinterName;
        HttpClient http;
        Random random = new Random(10000);

        /// <summary>
        /// Runs setup only when not yet configured or when force is true; the non-short-circuit |
        /// gives the same result as || here. Any exception, including a malformed address rejected
        /// by the Uri constructor, is swallowed and leaves nastaven false. When already configured
        /// and force is false, it returns true without contacting the server.
        /// </summary>
        public async Task<bool> Nastav(int skladOid, int uzivatelOid, string baseurl, string printerName, bool force = false)
        {
            if (string.IsNullOrWhiteSpace(baseAddress)) return false;

            if (!nastaven | force)
                try
                {
                    nastaven = false;
                    labelPrinterName = printerName;
                    // A bare name is expanded to an azurewebsites.net host and lowercased. A value
                    // starting with "http" is used as given. The client is made anew for the new address.
                    baseAddress = baseurl.StartsWith("http") ? baseurl : ("https://" + baseurl + ".azurewebsites.net").ToLower();
                    http = null;
                    // A GET of the base address serves as a reachability check. Any status other
                    // than 200 leaves Sklad, Uzivatel and the lookup tables unchanged, and the
                    // method returns false.
                    var httpresult = await Http.GetAsync("");
                    if (httpresult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Sklad = await DejSklad(skladOid);
                        Uzivatel = await DejUzivatele(uzivatelOid);

                        // ToDictionary throws on a duplicate Oid, and the catch below turns that
                        // into a false result.
                        var jed = await DejJednotky();
                        Jednotky = jed.ToDictionary(x => x.Oid);
                        var mjs = await DejManipulacniJednotky();
                        ManipulacniJednotky = mjs.ToDictionary(x => x.Oid);
                        var zds = await DejZpusobyDodani();
                        ZpusobyDodani = zds.ToDictionary(x => x.Oid);
                        var tps = await DejTypyPreprav();
                        TypyPreprav = tps.ToDictionary(x => x.Oid);

                        nastaven = true;
                    }
                }
                catch (Exception)
                {
                }

            return nastaven;
        }

        /// <summary>
        /// Posts the whole order and deserializes the body case-insensitively whatever the HTTP
        /// status is; a body that is not valid JSON makes JsonSerializer throw.
        /// </summary>
        public async Task<wmsVysledekOperace> DokonciPraciVeSklade(wmsPrikazSkladu item)
        {
            var response = await Http.PostAsJsonAsync($"wms/pracevesklade", item);
            return JsonSerializer.Deserialize<wmsVysledekOperace>(await response.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }

        public Task<VyslednekVybaveniObjednavky> TiskStitku(int dodakOid)
        {
            // The printer name is URL-encoded, so spaces, '&' and '#' reach the server as typed.
            return Http.GetFromJsonAsync<VyslednekVybaveniObjednavky>($"wms/tiskStitku?dokladOid={dodakOid}&printerName={Uri.EscapeDataString(labelPrinterName ?? "")}");
        }

        /// <summary>
        /// Builds the user locally without a server call; only the Oid comes from the argument.
        /// </summary>
        Task<wmsUzivatel> DejUzivatele(int oid)
        {
            return Task.FromResult(new wmsUzivatel { Oid = oid, Kod = "jn", Nazev = "Jan Novak" });
        }

        /// <summary>
        /// Writes the printer name, user and warehouse into the caller's object before posting, so
        /// the argument is changed. Sklad and Uzivatel must already be set. Unlike the other posts,
        /// this deserialization uses the default case-sensitive property matching.
        /// </summary>
        public async Task<VyslednekVybaveniObjednavky> VybaveniObjednavekDodacimiListyAsync(VybaveniObjednavky vybaveniObjednavky)
        {
            vybaveniObjednavky.tiskStitku = labelPrinterName;
            vybaveniObjednavky.skladnikOid = Uzivatel.Oid;
            vybaveniObjednavky.skladOid = Sklad.Oid;
            var response = await Http.PostAsJsonAsync($"wms/objednavky", vybaveniObjednavky);
            return JsonSerializer.Deserialize<VyslednekVybaveniObjednavky>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Builds the warehouse locally without a server call; only the Oid comes from the
        /// argument.
        /// </summary>
        Task<wmsSklad> DejSklad(int oid)
        {
            return Task.FromResult(new wmsSklad { Oid = oid, Kod = "600", Nazev = "Ostrava" });
        }

        public wmsSklad Sklad { get; set; }
        public wmsUzivatel Uzivatel { get; set; }

        /// <summary>
        /// This lookup and the similar helpers below return null for an unknown Oid rather than
        /// throwing.
        /// </summary>
        public wmsProdukt DejProdukt(int oid)
        {
            if (Katalog.TryGetValue(oid, out wmsProdukt res))
                return res;
            return null;
        }

        public wmsZpusobDodani DejZpusobDodani(int oid)
        {
            if (ZpusobyDodani.TryGetValue(oid, out wmsZpusobDodani res))
                return res;
            return null;
        }

        public wmsTypPrepravy DejTypPrepravy(int oid)
        {
            if (TypyPreprav.TryGetValue(oid, out wmsTypPrepravy res))
                return res;
            return null;
        }

        public wmsManipulacniJednotka DejMJ(int oid)
        {
            if (ManipulacniJednotky.TryGetValue(oid, out wmsManipulacniJednotka res))
                return res;
            return null;
        }

        public wmsJednotka DejJednotku(int oid)
        {
            if (Jednotky.TryGetValue(oid, out wmsJednotka res))
                return res;
            return null;
        }

        /// <summary>
        /// Adds or replaces each returned order in Prikazy by Oid. Orders missing from the response
        /// are not removed. GetFromJsonAsync throws on a non-success status.
        /// </summary>
        public virtual async Task<wmsPrikazSkladu[]> DejPrikazy(string filter)
        {
            var prikazy = await Http.GetFromJsonAsync<wmsPrikazSkladu[]>($"wms/prikazy?filter=" + filter);
            foreach (var prikaz in prikazy)
            {
                if (Prikazy.ContainsKey(prikaz.Oid))
                    Prikazy[prikaz.Oid] = prikaz;
                else
                    Prikazy.Add(prikaz.Oid, prikaz);
            }
            return prikazy;
        }

        public virtual async Task<wmsPrikazSkladu[]> DejDodaciListy(string filter = null)
        {
            // When filter is null, concatenating null adds nothing, so only skladOid is sent. The
            // result is not cached.
            var response = await Http.GetFromJsonAsync<wmsPrikazSkladu[]>($"wms/dodaciListy?skladOid={Sklad.Oid}" + (filter == null ? null : "&filter=" + filter));
            return response;
        }

        public virtual async Task<wmsPrikazSkladu> DejDodaciList(int oid)
        {
            // Uses the list endpoint narrowed to one document and returns its first entry, or null
            // when the array is empty.
            var response = await Http.GetFromJsonAsync<wmsPrikazSkladu[]>($"wms/dodaciListy?skladOid={Sklad.Oid}&dokladOid={oid}");
            return response.FirstOrDefault();
        }

        /// <summary>
        /// Replaces the orders and the catalog from one response, points their WMS at this
        /// instance, then rebuilds all four scan and pre-movement indexes. Prikazy must be assigned
        /// before the rebuild, because both add methods check each item's order against it.
        /// </summary>
        public virtual async Task DejPraciVeSklade()
        {
            var vse = await Http.GetFromJsonAsync<wmsPraceVeSklade>($"wms/praceVeSklade?skladOid={Sklad.Oid}");
            Prikazy = vse.Prikazy.ToDictionary(x => x.Oid);
            foreach (var prikaz in vse.Prikazy)
                prikaz.WMS = this;

            Katalog = vse.Katalog.ToDictionary(x => x.Oid);
            foreach (var produkt in vse.Katalog)
                produkt.WMS = this;

            // Clearing keeps the same outer dictionary instances, so any references held elsewhere
            // see the emptied and refilled indexes.
            Scanner?.Clear();
            ScannerPodleProduktu?.Clear();
            Predpohyby.Clear();
            PredpohybyPodleProduktu.Clear();

            PridejPredpohybDoKolekci(vse.Predpohyby);
            PridejScanDoKolekci(vse.Scanner);
        }

        /// <summary>
        /// This fetcher and the three below set WMS on every item and return the raw array; Nastav
        /// turns each array into a dictionary.
        /// </summary>
        public virtual async Task<wmsZpusobDodani[]> DejZpusobyDodani()
        {
            var response = await Http.GetFromJsonAsync<wmsZpusobDodani[]>($"wms/zpusobyDodani");
            foreach (var item in response)
                item.WMS = this;
            return response;
        }

        public virtual async Task<wmsTypPrepravy[]> DejTypyPreprav()
        {
            var response = await Http.GetFromJsonAsync<wmsTypPrepravy[]>($"wms/typyPreprav");
            foreach (var item in response)
                item.WMS = this;
            return response;
        }

        public virtual async Task<wmsManipulacniJednotka[]> DejManipulacniJednotky()
        {
            var response = await Http.GetFromJsonAsync<wmsManipulacniJednotka[]>($"wms/manipulacniJednotky");
            foreach (var item in response)
                item.WMS = this;
            return response;
        }

        public virtual async Task<wmsJednotka[]> DejJednotky()
        {
            var response = await Http.GetFromJsonAsync<wmsJednotka[]>($"wms/jednotky");
            foreach (var item in response)
                item.WMS = this;
            return response;
        }

        /// <summary>
        /// Returns null for an order that is not already in Prikazy, without asking the server.
        /// With reload, it refreshes that order's catalog rows, pre-movements and scans, but the
        /// order object itself is not fetched again.
        /// </summary>
        public virtual async Task<wmsPrikazSkladu> DejPrikaz(int oid, bool reload = false)
        {
            if (Prikazy.TryGetValue(oid, out wmsPrikazSkladu prikaz))
            {
                if (reload)
                {
                    var katalog = await Http.GetFromJsonAsync<wmsProdukt[]>($"wms/katalog?prikazOid={oid}&skladOid={Sklad.Oid}");
                    foreach (var x in katalog)
                    {
                        x.WMS = this;
                        // An existing product keeps its object and only takes the new
                        // ZustatekMnozstvi; an unknown product is added as received. Example:
                        // Katalog holds product 5 with 10 and the server sends product 5 with 8,
                        // so the stored object now shows 8 and its other fields stay as they were.
                        if (!Katalog.TryGetValue(x.Oid, out wmsProdukt produkt))
                            Katalog.Add(x.Oid, produkt = x);
                        produkt.ZustatekMnozstvi = x.ZustatekMnozstvi;
                    }
                    prikaz.WMS = this;

                    var predpohyby = await Http.GetFromJsonAsync<wmsPredPohybProduktu[]>($"wms/predpohyby?prikazOid={oid}");
                    foreach (var x in predpohyby)
                        x.WMS = this;
                    // Merged without clearing first, so entries the server no longer returns stay
                    // until the next DejPraciVeSklade.
                    PridejPredpohybDoKolekci(predpohyby);

                    var scanner = await Http.GetFromJsonAsync<wmsScanProduktu[]>($"wms/scanner?prikazOid={oid}");
                    foreach (var x in scanner)
                        x.WMS = this;
                    PridejScanDoKolekci(scanner);
                }
                return prikaz;
            }
            return null;
        }

        public wmsLokace DejLokaci(int oid)
        {
            if (Lokace.TryGetValue(oid, out wmsLokace res))
                return res;
            return null;
        }

        /// <summary>
        /// Created lazily from baseAddress; Nastav drops it, so the next call uses the new address.
        /// </summary>
        HttpClient Http
        {
            get
            {
                if (http == null)
                    http = new HttpClient { BaseAddress = new Uri(baseAddress) };
                return http;
            }
        }

        /// <summary>
        /// Keeps two indexes of the same scan objects: Scanner by order Oid then scan Oid, and
        /// ScannerPodleProduktu by product Oid then scan Oid. The order index is filled only when
        /// the order is loaded in Prikazy and the scan's Prikaz has a positive Oid. The product
        /// index is always filled, including scans without an order.
        /// </summary>
        public void PridejScanDoKolekci(params wmsScanProduktu[] scany)
        {
            foreach (var x in scany)
            {
                // WMS is assigned before x.Prikaz is read for the index key. Scans whose order is
                // not loaded keep whatever WMS they already had.
                if (Prikazy.TryGetValue(x.PrikazOid, out wmsPrikazSkladu prikaz))
                {
                    x.WMS = this;
                    if (x.Prikaz?.Oid > 0)
                        if (Scanner.TryGetValue(x.Prikaz.Oid, out Dictionary<int, wmsScanProduktu> _dict))
                        {
                            // A scan whose Oid is already present replaces the stored object.
                            // ZapisScan adds a scan only after ZapisScanInternal has copied a
                            // positive server Oid into it.
                            if (_dict.ContainsKey(x.Oid))
                                _dict[x.Oid] = x;
                            else
                                _dict.Add(x.Oid, x);

                        }
                        else
                            Scanner.Add(x.Prikaz.Oid, new Dictionary<int, wmsScanProduktu> { { x.Oid, x } });
                }

                if (ScannerPodleProduktu.TryGetValue(x.ProduktOid, out Dictionary<int, wmsScanProduktu> _dict2))
                {
                    if (_dict2.ContainsKey(x.Oid))
                        _dict2[x.Oid] = x;
                    else
                        _dict2.Add(x.Oid, x);
                }
                else
                    ScannerPodleProduktu.Add(x.ProduktOid, new Dictionary<int, wmsScanProduktu> { { x.Oid, x } });
            }
        }

        /// <summary>
        /// Indexes a pre-movement only when its order is in Prikazy and its PrikazOid is positive.
        /// Other pre-movements are skipped entirely, including the per-product index, unlike scans.
        /// </summary>
        public void PridejPredpohybDoKolekci(params wmsPredPohybProduktu[] predpohyby)
        {
            foreach (var x in predpohyby)
                if (Prikazy.TryGetValue(x.PrikazOid, out wmsPrikazSkladu prikaz))
                {
                    x.WMS = this;
                    if (x.PrikazOid > 0)
                    {
                        if (Predpohyby.TryGetValue(x.PrikazOid, out Dictionary<int, wmsPredPohybProduktu> _dict))
                        {
                            if (_dict.ContainsKey(x.Oid))
                                _dict[x.Oid] = x;
                            else
                                _dict.Add(x.Oid, x);

                        }
                        else
                            Predpohyby.Add(x.PrikazOid, new Dictionary<int, wmsPredPohybProduktu> { { x.Oid, x } });

                        if (PredpohybyPodleProduktu.TryGetValue(x.ProduktOid, out Dictionary<int, wmsPredPohybProduktu> _dict2))
                        {
                            if (_dict2.ContainsKey(x.Oid))
                                _dict2[x.Oid] = x;
                            else
                                _dict2.Add(x.Oid, x);

                        }
                        else
                            PredpohybyPodleProduktu.Add(x.ProduktOid, new Dictionary<int, wmsPredPohybProduktu> { { x.Oid, x } });
                    }
                }
        }

        /// <summary>
        /// Removes a scan from both indexes by its own Oid, using PrikazOid and ProduktOid as keys;
        /// a key of zero or less skips that index. Emptied inner dictionaries stay in place.
        /// </summary>
        public void OdeberScanZKolekci(params wmsScanProduktu[] scany)
        {
            foreach (var x in scany)
            {
                if (x.PrikazOid > 0 && Scanner.TryGetValue(x.PrikazOid, out Dictionary<int, wmsScanProduktu> _dict))
                    if (_dict.ContainsKey(x.Oid))
                        _dict.Remove(x.Oid);
                if (x.ProduktOid > 0 && ScannerPodleProduktu.TryGetValue(x.ProduktOid, out Dictionary<int, wmsScanProduktu> _dict2))
                    if (_dict2.ContainsKey(x.Oid))
                        _dict2.Remove(x.Oid);
            }
        }

        /// <summary>
        /// Finds the current user's scan of a product. When prikazOid is positive it searches that
        /// order; otherwise it searches the product's scans with PrikazOid 0. Returns null for a
        /// non-positive produktOid or no match. Example: product 7 with prikaz 0 matches only this
        /// user's scans of product 7 that have no order.
        /// </summary>
        public wmsScanProduktu DejScanProdukt(int produktOid, int prikazOid)
        {
            if (produktOid > 0)
            {
                if (prikazOid > 0)
                {
                    if (Scanner.TryGetValue(prikazOid, out Dictionary<int, wmsScanProduktu> dict))
                    {
                        wmsScanProduktu scan = dict.Values.FirstOrDefault(x => x.ProduktOid == produktOid && x.UzivatelOid == Uzivatel.Oid);
                        if (scan != null)
                            return scan;
                    }
                }
                else
                {
                    if (ScannerPodleProduktu.TryGetValue(produktOid, out Dictionary<int, wmsScanProduktu> dict))
                    {
                        wmsScanProduktu scan = dict.Values.FirstOrDefault(x => x.PrikazOid == 0 && x.ProduktOid == produktOid && x.UzivatelOid == Uzivatel.Oid);
                        if (scan != null)
                            return scan;
                    }
                }
            }
            return null;
        }

        public async Task<vyhledanyProdukt> ScanAsync(string barcode)
        {
            // Uri.EscapeDataString throws on a null barcode.
            var path = "wms/scan?barcode=" + Uri.EscapeDataString(barcode);
            var response = await Http.GetFromJsonAsync<vyhledanyProdukt>(path);
            return response;
        }

        /// <summary>
        /// Sets the user's scan for the pre-movement's product to an absolute quantity. A new scan
        /// object is created when none is indexed, and it is indexed only after the server result
        /// converts to true. When there is no order, false is returned through the result type's
        /// conversion from bool.
        /// </summary>
        public async Task<wmsVysledekOperace> ZapisScan(wmsPredPohybProduktu predpohyb, double mnozstvi)
        {
            if (predpohyb.Prikaz != null)
            {
                wmsScanProduktu scan = DejScanProdukt(predpohyb.ProduktOid, predpohyb.PrikazOid);

                if (scan == null)
                    scan = new wmsScanProduktu { WMS = this, PrikazOid = predpohyb.PrikazOid, ProduktOid = predpohyb.ProduktOid, UzivatelOid = Uzivatel.Oid, Datum = DateTime.Now };

                var result = await ZapisScanInternal(scan, mnozstvi);

                if (result)
                {
                    // scan.Mnozstvi now holds the clamped value from ZapisScanInternal, not the
                    // requested one. A scan that ends at zero is dropped from the indexes.
                    if (scan.Mnozstvi == 0)
                        OdeberScanZKolekci(scan);
                    else
                        PridejScanDoKolekci(scan);

                    // Lets each of the order's pre-movements for this product react to the changed
                    // scan.
                    foreach (var pp in scan.Prikaz.Predpohyby)
                        if (pp.ProduktOid == scan.ProduktOid)
                            pp.AfterProduktScanned();
                }

                return result;
            }
            else
                return false;
        }

        /// <summary>
        /// Turns a relative change into the absolute quantity ZapisScan expects, starting from
        /// MnozstviHotovoSkladnik. Example: 4 done plus a delta of -1 asks for 3. Without an order
        /// this yields null, whereas ZapisScan yields false.
        /// </summary>
        public Task<wmsVysledekOperace> ZapisScanDelta(wmsPredPohybProduktu predpohyb, double delta)
        {
            if (predpohyb.Prikaz != null)
            {
                return ZapisScan(predpohyb, predpohyb.MnozstviHotovoSkladnik + delta);
            }
            else
                return Task.FromResult((wmsVysledekOperace)null);
        }

        /// <summary>
        /// Sums the quantities of Kontrola scans of a product across all orders and users. With
        /// lokaceOid 0 it counts any location; otherwise it counts only scans from that location.
        /// Returns 0 when the product has no scans.
        /// </summary>
        public double DejNaskenovaneMnozstvi(int produktOid, int lokaceOid = 0)
        {
            if (lokaceOid == 0)
            {
                if (ScannerPodleProduktu.TryGetValue(produktOid, out Dictionary<int, wmsScanProduktu> dict))
                    return dict.Values.Where(x => x.Kontrola).Sum(x => x.Mnozstvi);
            }
            else
            {
                if (ScannerPodleProduktu.TryGetValue(produktOid, out Dictionary<int, wmsScanProduktu> dict))
                    return dict.Values.Where(x => x.Kontrola && x.ZLokaceOid == lokaceOid).Sum(x => x.Mnozstvi);
            }
            return 0;
        }

        public virtual async Task<wmsVysledekOperace> ZapisScanInternal(wmsScanProduktu scan, double mnozstvi = 1)
        {
            // Nothing is posted, and false is returned, unless the scan's order has pre-movements.
            if (scan.Prikaz?.Predpohyby?.Any() == true)
            {
                // Requested total for this product across all of the order's pre-movements; it
                // becomes the upper bound below.
                var celkemPozadovano = scan.Prikaz.Predpohyby.Where(x => x.ProduktOid == scan.ProduktOid).Sum(x => x.MnozstviPozadovano);
                // Reads the other scans through the per-product index (ScannerPodleProduktu); this
                // scan's own quantity is left out, because mnozstvi is its new total.
                var celkemNaskenovano = ScannerPodleProduktu.TryGetValue(scan.ProduktOid, out Dictionary<int, wmsScanProduktu> dict) ? dict.Values.Where(x => x != scan && x.Kontrola == scan.Kontrola && x.PrikazOid == scan.PrikazOid).Sum(x => x.Mnozstvi) : 0;
                // Clamps the request to what is still unscanned against the product's remaining
                // stock, counting only other scans of this order with the same Kontrola flag.
                // Example: remaining 10, others scanned 7, request 5 gives 3.
                mnozstvi = Math.Min(mnozstvi, scan.Produkt.ZustatekMnozstvi - celkemNaskenovano);
                // The final value is never above the requested total and never below 0. Continuing
                // the example with a requested total of 2, the 3 becomes 2. If other scans already
                // exceed stock, the negative value becomes 0.
                scan.Mnozstvi = Math.Max(0, Math.Min(mnozstvi, celkemPozadovano));

                // The scan is posted even when its clamped quantity is 0. The server Oid is copied
                // only when the result converts to true and carries a positive Oid.
                var response = await Http.PostAsJsonAsync($"wms/scanner", scan);
                var result = JsonSerializer.Deserialize<wmsVysledekOperace>(await response.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                if (result && result.Oid > 0)
                    scan.Oid = result.Oid;
                return result;
            }
            else
                return false;
        }

        /// <summary>
        /// Virtual hook with an empty body; the base class ignores the change.
        /// </summary>
        public virtual void OnObjectChanged(DataPrikazu data, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Available quantity is catalog stock minus the Kontrola scanned quantity for the same
        /// scope. The scope is the whole product, or the matching entry of produkt.Lokace when
        /// lokaceOid is nonzero. Example: stock 10 and checked scans of 3 give 7. An unknown
        /// product or location starts from 0, so the result can be negative.
        /// </summary>
        public double DejZustatek(int produktOid, int lokaceOid = 0)
        {
            double zustatek = 0;

            if (Katalog.TryGetValue(produktOid, out wmsProdukt produkt))
            {
                if (lokaceOid == 0)
                    zustatek = produkt.ZustatekMnozstvi;
                else
                {
                    var lokace = produkt.Lokace.FirstOrDefault(x => lokaceOid == x.Oid);
                    zustatek = lokace?.ZustatekMnozstvi ?? 0;
                }
            }
            return zustatek - DejNaskenovaneMnozstvi(produktOid, lokaceOid);
        }
    }
}
