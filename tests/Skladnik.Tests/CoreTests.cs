/*
 * Drive the client-side wmsRizenySklad against a freshly started WMS server fixture; each test
 * gets its own server and state, so scans written in one test never reach another. The tests check
 * how scan quantities are clamped and sent, how the local scan indexes by order and by product
 * stay in step, how stock is reduced by checked scans, how a filtered order search merges into
 * Prikazy, and that Nastav recovers from a wrong server address. Scans added through
 * PridejScanDoKolekci and edits to Katalog live only in the client, while server.Stav shows what
 * the server really kept.
 */
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Sklad.Core;
using Xunit;

namespace Skladnik.Tests
{
    public class CoreTests
    {
        [Fact]
        public async Task ZapisScanInternal_clamps_to_required_and_stock_and_zero_removes_the_scan()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            var line = wms.Predpohyby[101][1001]; // product 1, 2 required, storekeeper 2 has 1

            // Asked for 5, my own quantity is cut to the 2 required; the other storekeeper's 1 is
            // not subtracted from that cap, so the line's total becomes 2 + 1 = 3 and counts as
            // done.
            Assert.True(await wms.ZapisScan(line, 5));
            Assert.Equal(2, line.MnozstviHotovoSkladnik);
            Assert.Equal(3, line.MnozstviHotovoCelkem);
            Assert.True(line.MnozstviHotovoVse);

            // This user-1 scan of product 1 in no order exists only in the client; the server
            // assert at the end shows it was never sent.
            wms.PridejScanDoKolekci(new wmsScanProduktu { Oid = 7002, ProduktOid = 1, UzivatelOid = 1, Mnozstvi = 4 }); // of no order
            wms.Katalog[1].ZustatekMnozstvi = 3; // 3 in stock, 1 of them scanned by storekeeper 2
            // Stock 3 less the other storekeeper's 1 leaves 2, and my 2 already scanned are not
            // subtracted again, so the full 2 stays.
            Assert.True(await wms.ZapisScan(line, 2)); // my own 2 are not taken from the stock twice
            Assert.Equal(2, line.MnozstviHotovoSkladnik);

            wms.Katalog[1].ZustatekMnozstvi = 1; // the other's 1 leaves nothing for me
            // Stock 1 less the other's 1 leaves 0; the write still succeeds but stores 0, and a
            // scan posted with quantity 0 is removed, so my scan vanishes from both the client and
            // the server.
            Assert.True(await wms.ZapisScan(line, 2));
            Assert.Equal(0, line.MnozstviHotovoSkladnik);
            Assert.DoesNotContain(wms.Scanner[101].Values, x => x.UzivatelOid == 1);
            Assert.DoesNotContain(server.Stav.Scanner, x => x.UzivatelOid == 1);
        }

        [Fact]
        public async Task ZapisScanDelta_counts_from_my_scan_and_the_server_keeps_it()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            var line = wms.Predpohyby[102][1004]; // product 1, 3 required

            // Each delta is added to my current scan on the line and sent: 0 + 1 + 1 - 1 = 1.
            Assert.True(await wms.ZapisScanDelta(line, 1));
            Assert.True(await wms.ZapisScanDelta(line, 1));
            Assert.True(await wms.ZapisScanDelta(line, -1));
            Assert.Equal(1, line.MnozstviHotovoSkladnik);
            Assert.Equal(5, line.MnozstviPozadovanoCelkem); // 2 in order 101 and 3 here

            // A second client loads its state from the same server, so the 1 it sees was kept by
            // the server and not only by the first client.
            var other = await server.ClientAsync();
            Assert.Equal(1, other.Predpohyby[102][1004].MnozstviHotovoSkladnik);
            // Order 999 is not open on the server, which refuses the scan, so the delta write
            // returns false.
            Assert.False(await wms.ZapisScanDelta(new wmsPredPohybProduktu { WMS = wms, PrikazOid = 999, ProduktOid = 1 }, 1));
        }

        [Fact]
        public async Task Scan_indexes_add_and_remove_by_order_and_by_product()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            var inOrder = new wmsScanProduktu { Oid = 7001, PrikazOid = 103, ProduktOid = 4, UzivatelOid = 1, Mnozstvi = 1 };
            var noOrder = new wmsScanProduktu { Oid = 7002, PrikazOid = 0, ProduktOid = 4, UzivatelOid = 1, Mnozstvi = 2 };

            // Scans are indexed twice, by order and scan Oid and by product and scan Oid; a scan
            // with PrikazOid 0 gets no order bucket but is still found by product.
            wms.PridejScanDoKolekci(inOrder, noOrder);
            Assert.Same(inOrder, wms.Scanner[103][7001]);
            Assert.False(wms.Scanner.ContainsKey(0));
            Assert.Equal(new[] { 7001, 7002 }, wms.ScannerPodleProduktu[4].Keys.OrderBy(x => x));
            Assert.Same(noOrder, wms.DejScanProdukt(4, 0));
            Assert.Same(inOrder, wms.DejScanProdukt(4, 103));

            // Removal clears the scan from both indexes but leaves order 103's bucket in Scanner,
            // now empty.
            wms.OdeberScanZKolekci(inOrder);
            Assert.Empty(wms.Scanner[103]);
            Assert.Equal(new[] { 7002 }, wms.ScannerPodleProduktu[4].Keys);
        }

        [Fact]
        public async Task DejZustatek_takes_checked_scans_from_stock()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            // Location 11 holds 6; below, the checked scan takes 5 from it and the unchecked scan
            // of 7 takes nothing.
            wms.Katalog[4].Lokace = new[] { new wmsLokace { Oid = 11, ZustatekMnozstvi = 6 } };
            wms.PridejScanDoKolekci(
                new wmsScanProduktu { Oid = 7001, PrikazOid = 103, ProduktOid = 4, Mnozstvi = 5, Kontrola = true, ZLokaceOid = 11 },
                new wmsScanProduktu { Oid = 7002, PrikazOid = 103, ProduktOid = 4, Mnozstvi = 7 });

            Assert.Equal(15, wms.DejZustatek(4));
            // Per location: 6 - 5 = 1 at location 11, and 0 for location 12, which the product
            // does not have.
            Assert.Equal(1, wms.DejZustatek(4, 11));
            Assert.Equal(0, wms.DejZustatek(4, 12));
            // The order line's MnozstviSkladem reports the same product total as DejZustatek(4).
            Assert.Equal(15, wms.Predpohyby[103][1005].MnozstviSkladem);
        }

        [Fact]
        public async Task DejPrikazy_merges_the_matching_orders_into_Prikazy()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            var loaded = wms.Prikazy[102];

            // The server matches the filter against number or address ignoring case, so the
            // lower-case "opava" finds only order 102.
            var found = await wms.DejPrikazy("opava");

            Assert.Equal(new[] { 102 }, found.Select(x => x.Oid));
            // The found order replaces its old entry with a new object, and the orders that did
            // not match stay in Prikazy.
            Assert.Equal(new[] { 101, 102, 103 }, wms.Prikazy.Keys.OrderBy(x => x));
            Assert.NotSame(loaded, wms.Prikazy[102]);
            Assert.Equal("Masarykova 5, Opava", wms.Prikazy[102].Adresa);
        }

        [Fact]
        public async Task Nastav_after_a_wrong_address_connects_to_the_corrected_one()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = new wmsRizenySklad();

            // Port 1 on the loopback refuses connections, so Nastav fails; the same client must
            // connect once the address is corrected and fail again when it is set back to the
            // wrong one.
            Assert.False(await wms.Nastav(1, 1, "http://127.0.0.1:1", "Zebra", true));
            Assert.True(await wms.Nastav(1, 1, server.Url, "Zebra", true));
            Assert.Equal(2, wms.ZpusobyDodani.Count);
            Assert.False(await wms.Nastav(1, 1, "http://127.0.0.1:1", "Zebra", true));
        }
    }
}
