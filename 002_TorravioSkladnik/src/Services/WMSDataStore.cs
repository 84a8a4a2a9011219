/*
 * Serves warehouse orders from the wmsRizenySklad resolved through DependencyService when the
 * store is built: single orders by oid, the full list refreshed into Items, and each order's Cislo
 * as its title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Threading.Tasks;
using Xamarin.Forms;
using Alvilia.Sklad.Core;

namespace Torravio.Skladnik.Services
{
    public class WMSDataStore : IDataStore<wmsPrikazSkladu>
    {
        readonly wmsRizenySklad wms;
        public ObservableCollection<wmsPrikazSkladu> Items { get; } = new ObservableCollection<wmsPrikazSkladu>();

        public WMSDataStore()
        {
            wms = DependencyService.Get<wmsRizenySklad>();
        }

        public Task<wmsPrikazSkladu> GetItemAsync(int oid)
        {
            return wms.DejPrikaz(oid, false);
        }

        public async Task<IEnumerable<wmsPrikazSkladu>> UpdateItemsAsync(string filter, bool forceRefresh = false)
        {
            await wms.DejPraciVeSklade();
            // Items is get-only, so the same collection is cleared and refilled with the orders
            // DejPraciVeSklade left in wms.Prikazy.
            Items.Clear();
            foreach (wmsPrikazSkladu p in wms.Prikazy.Values)
                Items.Add(p);
            return wms.Prikazy.Values;
        }

        public Task<string> GetTitleAsync(wmsPrikazSkladu data)
        {
            return Task.FromResult(data.Cislo);
        }
    }
}
