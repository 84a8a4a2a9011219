/*
 * Lists the orders from WMS.DejDodaciListy. Selecting one opens ItemDetailPage by its Oid, and
 * confirming the dialog calls WMS.TiskStitku for the selected order.
 */
using Torravio.Skladnik.Views;
using Alvilia.Sklad.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
    public class DodaciListyModel : PraceVeSkladeViewModel<wmsPrikazSkladu>
    {
        public DodaciListyModel()
        {
            Title = "Dodací listy";
        }

        public override async Task<IEnumerable<wmsPrikazSkladu>> GetItems()
        {
            try
            {
                return await WMS?.DejDodaciListy();
            }
            catch (Exception e)
            {
                // A failed load shows the error in the dialog and yields an empty list instead of
                // propagating.
                ShowDialog(e.Message);
            }

            return new wmsPrikazSkladu[0];
        }

        /// <summary>
        /// A non-ok result returns its chyba text, which the base dialog shows with the retry
        /// question. Null closes the dialog, including when nothing is selected.
        /// </summary>
        public override async Task<string> OnDialogConfirmed()
        {
            if (SelectedItem != null)
            {
                var result = await WMS.TiskStitku(SelectedItem.Oid);
                if (!result.ok)
                {
                    return result.chyba;
                }
            }
            return null;
        }

        protected override Task OnItemSelectedInternal(wmsPrikazSkladu item)
        {
            return AppShell.GoToAsync($"{nameof(ItemDetailPage)}?{nameof(ItemDetailViewModel.ItemId)}={item.Oid}");
        }
    }
}
