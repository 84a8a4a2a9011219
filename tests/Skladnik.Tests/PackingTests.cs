/*
 * Test ZabaleniObjednavkyViewModel directly, with an order from a client of a fresh server fixture
 * as Item. The tests cover how the parcel count builds the numbered parcel list and its selection,
 * how a delivery method brings its default weight, handling unit and carrier, and how a refusal
 * from the server keeps the confirmation dialog open with a retry prompt.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Sklad.Core;
using Torravio.Skladnik.ViewModels;
using Xunit;

namespace Skladnik.Tests
{
    public class PackingTests
    {
        [Fact]
        public async Task Pocet_numbers_the_parcels_selects_a_single_one_and_stops_at_zero()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            var vm = new ZabaleniObjednavkyViewModel { Item = wms.Prikazy[102] };

            // Setting Pocet rebuilds Zabaleni with Poradi 1 to n, all with carrier ESHOP here;
            // with more than one parcel none is selected.
            vm.Pocet = 3;
            Assert.Equal(new[] { 1, 2, 3 }, vm.Zabaleni.Select(x => x.Poradi));
            Assert.All(vm.Zabaleni, x => Assert.Equal(TypPrepravceEnum.ESHOP, x.Prepravce));
            Assert.True(vm.PocetBalikuViceNezJedna);
            Assert.Null(vm.SelectedZabaleni);

            // A single parcel is selected at once, so edits go to it.
            vm.Pocet = 1;
            Assert.Same(vm.Zabaleni.Single(), vm.SelectedZabaleni);

            // A negative count is raised to 0 and leaves no parcels.
            vm.Pocet = -1;
            Assert.Equal(0, vm.Pocet);
            Assert.Empty(vm.Zabaleni);
        }

        [Fact]
        public async Task Delivery_method_brings_its_defaults_and_only_its_carriers_handling_units()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            var vm = new ZabaleniObjednavkyViewModel { Item = wms.Prikazy[103] }; // PPL: 2 parcels of 2.5 kg

            // Load takes the order's delivery-method values: 2 parcels of 2.5 kg in PPL unit 1,
            // with only PPL units offered.
            vm.Load();
            Assert.Equal(2, vm.Pocet);
            Assert.All(vm.Zabaleni, x => Assert.Equal((1, 2.5, "PPL balík"), (x.JednotkaOid, x.Vaha, x.Nazev)));
            Assert.Equal(new[] { "PPL balík", "PPL paleta" }, vm.Jednotky.Select(x => x.Nazev));

            // Switching to DPD keeps the 2.5 kg already set, replaces the zero weight with DPD's
            // 1.0 kg default, and moves every parcel to the DPD carrier and unit 3.
            vm.Zabaleni[1].Vaha = 0;
            vm.ZpusobDopravy = wms.ZpusobyDodani[2]; // DPD: 1.0 kg
            Assert.Equal(new[] { "DPD balík", "DPD paleta" }, vm.Jednotky.Select(x => x.Nazev));
            Assert.Equal(new[] { 2.5, 1.0 }, vm.Zabaleni.Select(x => x.Vaha));
            Assert.All(vm.Zabaleni, x => Assert.Equal((TypPrepravceEnum.DPD, 3), (x.Prepravce, x.JednotkaOid)));
        }

        [Fact]
        public async Task A_refused_order_keeps_the_dialog_open_with_a_retry_prompt()
        {
            await using var server = await WmsServerFixture.StartAsync();
            var wms = await server.ClientAsync();
            var vm = new ZabaleniObjednavkyViewModel { Item = wms.Prikazy[103] };
            // No Pocet is set, so Zabaleni is empty and the server refuses the order for having no
            // parcel.
            vm.ZpusobDopravy = wms.ZpusobyDodani[1]; // and no parcel
            vm.ShowDialog("Opravdu dokončit objednávku?");

            vm.DialogOKTapped.Execute(null);
            // OK runs the send without blocking; poll every 50 ms, for up to about 5 s, until the
            // dialog is no longer busy and its message has changed.
            for (int i = 0; i < 100 && (vm.IsDialogBusy || vm.DialogMessage.StartsWith("Opravdu")); i++)
                await Task.Delay(50);

            Assert.True(vm.IsDialogVisible);
            // The dialog stays visible with the server's message, a blank line and the retry
            // question, and the order stays open on the server.
            Assert.Equal("Objednávka nemá žádný balík." + Environment.NewLine + Environment.NewLine + "Zkusit znova?", vm.DialogMessage);
            Assert.Contains(server.Stav.Prikazy, x => x.Oid == 103);
        }
    }
}
