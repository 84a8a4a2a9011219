using System;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Sklad.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Skladnik.Tests
{
    /// <summary>
    /// The WMS server stand-in on a free loopback port, with its own fresh state.
    /// </summary>
    public sealed class WmsServerFixture : IAsyncDisposable
    {
        public WebApplication App { get; private set; }
        public string Url => App.Urls.First();
        public WmsServer.Stav Stav => App.Services.GetRequiredService<WmsServer.Stav>();

        public static async Task<WmsServerFixture> StartAsync()
        {
            var f = new WmsServerFixture { App = WmsServer.Server.Create(new[] { "--urls", "http://127.0.0.1:0" }) };
            await f.App.StartAsync();
            return f;
        }

        /// <summary>
        /// A client set up as storekeeper 1 of warehouse 1, with the open work loaded.
        /// </summary>
        public async Task<wmsRizenySklad> ClientAsync()
        {
            var wms = new wmsRizenySklad();
            Assert.True(await wms.Nastav(1, 1, Url, "Zebra", true));
            await wms.DejPraciVeSklade();
            return wms;
        }

        public async ValueTask DisposeAsync() => await App.DisposeAsync();
    }
}
