/*
 * Run whole user sessions through a HostSession, which takes text commands and answers with the
 * rendered screen; the tests match its page names in brackets, row texts, dialogs and beeps.
 * Between commands they read or edit the server fixture's Stav, for instance closing an order, to
 * make the server refuse a step or change what a refresh shows. Each test starts its own server,
 * so such edits affect only that test. A host keeps its saved settings across Quit and StartAsync,
 * which lets one test compare several start-ups.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Skladnik.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Skladnik.Tests
{
    /// <summary>
    /// The jobs of the app, each done by a user through the host stand-in against the WMS server stand-in.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// P1 is the EAN that the screens show for Šroubovák PH2 (product 1); P2 is a code that
        /// product 1's detail rejects with a warning.
        /// </summary>
        const string P1 = "8590000000114", P2 = "8590000000220";

        /// <summary>
        /// Saves the server address and printer, starts the app and requires it to land on the
        /// orders list, which happens only when the server answered.
        /// </summary>
        static async Task<HostSession> OpenAsync(WmsServerFixture server, string printer = "Zebra")
        {
            var host = new HostSession().Settings(server.Url, printer);
            Assert.Contains("[ItemsPage]", await host.StartAsync());
            return host;
        }

        [Fact]
        public async Task Start_goes_to_settings_without_them_or_without_the_server_else_to_orders()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = new HostSession();
            // With no settings saved the app opens settings; after Quit the same host starts again
            // with whatever Settings last stored.
            Assert.Contains("=== Nastavení [AboutPage] ===", await host.StartAsync());
            host.Quit();

            // Port 1 refuses connections, so even with settings saved the app stays on the
            // settings page.
            host.Settings("http://127.0.0.1:1");
            Assert.Contains("[AboutPage]", await host.StartAsync());
            host.Quit();

            host.Settings(server.Url);
            Assert.Contains("=== Práce ve skladu [ItemsPage] ===", await host.StartAsync());
        }

        [Fact]
        public async Task Settings_are_saved_and_a_corrected_address_connects()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = new HostSession();
            await host.StartAsync();
            await host.SendAsync("type Skladník (oid) 1");
            await host.SendAsync("type Sklad (oid) 1");
            await host.SendAsync("type Tiskárna Zebra");
            await host.SendAsync("type Server (URL) http://127.0.0.1:1");
            // Saving with an unreachable server keeps the settings page open; saving the correct
            // address goes on to the orders.
            Assert.Contains("[AboutPage]", await host.SendAsync("tap Uložit"));

            await host.SendAsync("type Server (URL) " + server.Url);
            Assert.Contains("[ItemsPage]", await host.SendAsync("tap Uložit"));
            host.Quit();

            // The saved values survive Quit: the app starts straight into the orders and the
            // settings page shows them.
            Assert.Contains("[ItemsPage]", await host.StartAsync());
            var settings = await host.SendAsync("go AboutPage");
            Assert.Contains("[Tiskárna: Zebra]", settings);
            Assert.Contains($"[Server (URL): {server.Url}]", settings);
        }

        [Fact]
        public async Task Orders_list_the_open_work_orders_refresh_and_open_one()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = await OpenAsync(server);
            var list = await host.SendAsync("show");
            // Rows are numbered in list order, and each shows the number, the address and the
            // delivery method name.
            Assert.Contains("1. PR101", list);
            Assert.Contains("3. OB103", list);
            Assert.Contains("Hlavní 40, Frýdek-Místek | PPL", list);

            // Closing order 101 on the server shows only after refresh; the numbering then shifts,
            // so row 1 opens EX102.
            server.Stav.Prikazy.RemoveAll(x => x.Oid == 101);
            list = await host.SendAsync("refresh");
            Assert.DoesNotContain("PR101", list);
            Assert.Contains("=== EX102 [ItemDetailPage] ===", await host.SendAsync("row 1"));
        }

        [Fact]
        public async Task Order_detail_picks_by_scan_check_button_and_swipe()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = await OpenAsync(server);
            var detail = await host.SendAsync("row 1");
            // Line columns read mine|total|required: 0|1|2ks is none scanned by me, 1 by the other
            // storekeeper and 2 required; celkem obj. 5 ks is product 1 required over all orders,
            // 2 + 3.
            Assert.Contains("1. <f02a> P-001 | Šroubovák PH2 | 8590000000114 | SK-PH2 | 0|1|2ks | skl. 50 ks | | celkem obj. 5 ks", detail);

            // A scan of the line's EAN adds 1 to my quantity with one beep, selects the row and
            // writes the scan to the server at once.
            detail = await host.SendAsync("scan " + P1);
            Assert.Contains("BEEP x1\n", detail);
            Assert.Contains("1|2|2ks", detail);
            Assert.Contains("[selected]", detail.Split('\n').Single(l => l.Contains("P-001")));
            Assert.Contains(server.Stav.Scanner, x => x.UzivatelOid == 1 && x.ProduktOid == 1 && x.Mnozstvi == 1);

            // A second scan of P1 gives two beeps; an unknown code, for which the server returns
            // product 0, gives a warning beep.
            Assert.Contains("BEEP x2\n", await host.SendAsync("scan " + P1));
            Assert.Contains("BEEP x1 warning", await host.SendAsync("scan 123"));

            // Checking row 2 fills it to its required 1 and a second check clears it to 0; the +
            // and - swipes do the same.
            Assert.Contains("1|1|1ks", await host.SendAsync("row 2 check"));
            Assert.Contains("0|0|1ks", await host.SendAsync("row 2 check"));
            Assert.Contains("1|1|1ks", await host.SendAsync("swipe 2 +"));
            Assert.Contains("0|0|1ks", await host.SendAsync("swipe 2 -"));
        }

        [Fact]
        public async Task Product_detail_counts_within_the_required_and_saves_my_scan()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = await OpenAsync(server);
            // Row 2 of the orders opens EX102, and that order's row 2 is product 1's line with 3
            // required.
            await host.SendAsync("row 2");
            var product = await host.SendAsync("row 2");
            Assert.Contains("[DetailProduktuPage]", product);
            Assert.Contains("[0 / 3ks]", product);

            // The + taps stop at the required 3; below, a typed 8 is cut to 3 and a typed -3 is
            // raised to 0.
            await host.SendAsync("tap +");
            await host.SendAsync("tap +");
            await host.SendAsync("tap +");
            Assert.Contains("[3 / 3ks]", await host.SendAsync("tap +"));
            Assert.Contains("[2 / 3ks]", await host.SendAsync("tap -"));
            Assert.Contains("[3 / 3ks]", await host.SendAsync("type 8"));
            Assert.Contains("[0 / 3ks]", await host.SendAsync("type -3"));
            // A scan of the line's product adds 1 to the count; a scan of another product only
            // warns.
            product = await host.SendAsync("scan " + P1);
            Assert.Contains("[1 / 3ks]", product);
            Assert.Contains("BEEP x1\n", product);
            Assert.Contains("BEEP x1 warning", await host.SendAsync("scan " + P2));

            // With order 102 closed on the server the save is refused and the page stays; once the
            // order is put back the save goes through.
            var order = server.Stav.Otevreny(102);
            server.Stav.Prikazy.Remove(order);
            Assert.Contains("[DetailProduktuPage]", await host.SendAsync("tap Uložit")); // refused: the page stays
            server.Stav.Prikazy.Add(order);

            var detail = await host.SendAsync("tap Uložit");
            // Back on the order detail the line shows my 1 of the 3 required, and the server holds
            // a user-1 scan of 1 on order 102.
            Assert.Contains("[ItemDetailPage]", detail);
            Assert.Contains("1|1|3ks", detail);
            Assert.Contains(server.Stav.Scanner, x => x.UzivatelOid == 1 && x.PrikazOid == 102 && x.Mnozstvi == 1);

            // Uložit turns disabled while a save runs (IsBusy), so a second tap can't write twice.
            var app = typeof(BaseViewModel).Assembly;
            var data = app.GetType("Torravio.Skladnik.Services.AppData").GetProperty("Instance").GetValue(null);
            data.GetType().GetField("PohybProduktu").SetValue(data, (await server.ClientAsync()).Predpohyby[102][1004]);
            var vm = (BaseViewModel)Activator.CreateInstance(app.GetType("Torravio.Skladnik.ViewModels.DetailProduktuViewModel"), true);
            var save = (Command)vm.GetType().GetProperty("SaveCommand").GetValue(vm);
            bool changed = false;
            save.CanExecuteChanged += (s, e) => changed = true;
            // Setting IsBusy must raise CanExecuteChanged and leave SaveCommand unable to run.
            vm.IsBusy = true;
            Assert.True(changed && !save.CanExecute(null));
        }

        [Fact]
        public async Task Finishing_a_work_order_asks_warns_retries_and_closes_it()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = await OpenAsync(server);
            await host.SendAsync("row 1");
            // The confirmation also warns that not all products are confirmed, as PR101's lines
            // are not done.
            var dialog = await host.SendAsync("tap Dokončit");
            Assert.Contains("Opravdu dokončit expedici?", dialog);
            Assert.Contains("Nemáte potvrzeny všechny produkty.", dialog);

            var order = server.Stav.Otevreny(101);
            server.Stav.Prikazy.Remove(order);
            // With order 101 closed on the server, confirming shows the server's message with a
            // retry prompt instead of leaving the page.
            dialog = await host.SendAsync("tap ANO");
            Assert.Contains("Příkaz 101 neexistuje nebo je uzavřen. / Zkusit znova?", dialog);

            server.Stav.Prikazy.Add(order);
            // NE closes the prompt; finishing again once the order is back closes it on the server
            // and returns to a list without it.
            await host.SendAsync("tap NE");
            await host.SendAsync("tap Dokončit");
            var list = await host.SendAsync("tap ANO");
            Assert.Contains("[ItemsPage]", list);
            Assert.DoesNotContain("PR101", list);
            Assert.DoesNotContain(server.Stav.Prikazy, x => x.Oid == 101);
        }

        [Fact]
        public async Task Packing_a_dispatch_sends_its_parcels_and_prints_the_labels()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = await OpenAsync(server);
            await host.SendAsync("row 2");
            Assert.Contains("Opravdu vytisknout štítky?", await host.SendAsync("tap Dokončit"));
            // For a dispatch, finishing first asks to print labels and then opens the packing
            // page.
            Assert.Contains("[BaleniObjednavkyPAge]", await host.SendAsync("tap ANO"));

            await host.SendAsync("pick Způsob dodání 2");
            // With delivery method 2 (DPD), the first parcel gets DPD's default unit and 1 kg
            // weight, and only DPD units are offered.
            var packing = await host.SendAsync("tap +");
            Assert.Contains("<Manipulační jednotka: DPD balík> {1 DPD balík, 2 DPD paleta}", packing);
            Assert.Contains("[Váha: 1 kg]", packing);
            // A single parcel is the selected one, so the typed 3.5 kg goes to it; the next + adds
            // parcel 2 with the 1 kg default.
            await host.SendAsync("type Váha 3.5");
            packing = await host.SendAsync("tap +");
            Assert.Contains("1. 1. | DPD balík | 3.5 kg", packing);
            Assert.Contains("2. 2. | DPD balík | 1 kg", packing);

            // Tapping parcel 2 opens a drawer whose weight edit is applied on OK.
            Assert.Contains("drawer:", await host.SendAsync("row 2"));
            await host.SendAsync("type Váha 2");
            Assert.Contains("2. 2. | DPD balík | 2 kg", await host.SendAsync("tap OK"));

            Assert.Contains("Opravdu dokončit objednávku?", await host.SendAsync("tap Dokončit"));
            // Finishing sends the order with its two parcels: the server makes a delivery note,
            // closes EX102 and prints one label set for that note on Zebra with 2 parcels.
            var list = await host.SendAsync("tap ANO");
            Assert.Contains("[ItemsPage]", list);
            Assert.DoesNotContain("EX102", list);
            var note = server.Stav.DodaciListy.Last();
            Assert.Equal((note.Cislo, "Zebra", 2), (server.Stav.Tisky.Single().Cislo, server.Stav.Tisky.Single().Tiskarna, server.Stav.Tisky.Single().Baliku));
        }

        [Fact]
        public async Task Delivery_notes_print_a_label_on_the_set_printer()
        {
            await using var server = await WmsServerFixture.StartAsync();
            // An empty printer name is saved, so the server refuses to print labels.
            using var host = await OpenAsync(server, printer: "");
            var notes = await host.SendAsync("go Dodací listy");
            // Delivery notes show number, date, address and delivery method name.
            Assert.Contains("1. DL901 | 30.05.2025 | Sokolská 8, Havířov | PPL", notes);
            Assert.Contains("[ItemDetailPage]", await host.SendAsync("row 1"));
            await host.SendAsync("tap Dokončit");
            // The server's refusal appears with a retry prompt, and nothing is printed.
            Assert.Contains("Není zadána tiskárna štítků. / Zkusit znova?", await host.SendAsync("tap ANO"));
            Assert.Empty(server.Stav.Tisky);
            await host.SendAsync("tap NE");
            await host.SendAsync("go back");

            // Once Zebra is saved in settings, printing DL902 succeeds, stays on the delivery note
            // list and records exactly one print.
            await host.SendAsync("go AboutPage");
            await host.SendAsync("type Tiskárna Zebra");
            await host.SendAsync("tap Uložit");
            await host.SendAsync("go Dodací listy");
            await host.SendAsync("row 2");
            Assert.Contains("Opravdu vytisknout štítky?", await host.SendAsync("tap Dokončit"));
            Assert.Contains("[DodaciListyPage]", await host.SendAsync("tap ANO"));
            Assert.Equal(("DL902", "Zebra"), (server.Stav.Tisky.Single().Cislo, server.Stav.Tisky.Single().Tiskarna));
        }

        [Fact]
        public async Task Products_to_pick_sum_the_lines_of_all_orders()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = await OpenAsync(server);
            var products = await host.SendAsync("go Produkty");
            // Product 1 needs 2 in order 101 and 3 in order 102, so the list shows 5 ks; once 102
            // is closed, refresh shows 2 ks.
            Assert.Contains("1. Šroubovák PH2 | 8590000000114 | SK-PH2 | 5 ks | skl. 50 ks | | celkem obj. 5 ks | [ ]", products);
            Assert.Contains("Pracovní rukavice", products);

            server.Stav.Prikazy.RemoveAll(x => x.Oid == 102);
            Assert.Contains("1. Šroubovák PH2 | 8590000000114 | SK-PH2 | 2 ks", await host.SendAsync("refresh"));
        }

        [Fact]
        public async Task Logout_opens_login_and_login_goes_to_orders()
        {
            await using var server = await WmsServerFixture.StartAsync();
            using var host = await OpenAsync(server);
            // Logging out opens the login page, and logging in returns to the orders.
            Assert.Contains("[LoginPage]", await host.SendAsync("tap Odhlásit"));
            Assert.Contains("[ItemsPage]", await host.SendAsync("tap Login"));
        }
    }
}
