/*
 * Lists the orders already held in WMS.Prikazy without fetching. Selecting one opens
 * ItemDetailPage with its Oid as ItemId and its Cislo as ItemTitle.
 */
using Torravio.Skladnik.Views;
using Alvilia.Sklad.Core;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torravio.Skladnik.ViewModels
{
    public class ItemsViewModel : PraceVeSkladeViewModel<wmsPrikazSkladu>
    {
        public ItemsViewModel()
        {
            Title = "Práce ve skladu";
        }

        public override Task<IEnumerable<wmsPrikazSkladu>> GetItems()
        {
            // Null when no WMS service is registered.
            return Task.FromResult<IEnumerable<wmsPrikazSkladu>>(WMS?.Prikazy.Values);
        }

        protected override Task OnItemSelectedInternal(wmsPrikazSkladu item)
        {
            return AppShell.GoToAsync($"{nameof(ItemDetailPage)}?{nameof(ItemDetailViewModel.ItemId)}={item.Oid}&{nameof(ItemDetailViewModel.ItemTitle)}={item.Cislo}");
        }
    }
}
