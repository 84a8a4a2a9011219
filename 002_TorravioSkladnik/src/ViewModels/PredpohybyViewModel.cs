/*
 * Lists one entry per product, summing the requested quantities of all its WMS.Predpohyby entries.
 * Two entries for the same ProduktOid with 3 and 5 requested give one entry with 8.
 */
using Alvilia.Sklad.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Torravio.Skladnik.ViewModels
{
    public class PredpohybyViewModel : PraceVeSkladeViewModel<wmsPredPohybProduktu>
    {
        public PredpohybyViewModel()
        {
            Title = "Produkty";
        }

        public override Task<IEnumerable<wmsPredPohybProduktu>> GetItems()
        {
            IEnumerable<wmsPredPohybProduktu> res = null;

            try
            {
                // Without a WMS service this yields an empty list. New entries carry only WMS,
                // ProduktOid and the summed quantity.
                res = WMS?.Predpohyby.Values.SelectMany(x => x.Values)
                    .GroupBy(x => x.ProduktOid).Select(x => new wmsPredPohybProduktu()
                    {
                        WMS = WMS,
                        ProduktOid = x.Key,
                        MnozstviPozadovano = x.Sum(y => y.MnozstviPozadovano)
                    })
                    ?? new List<wmsPredPohybProduktu>();
            }
            catch (Exception e)
            {

            }

            return Task.FromResult(res);
        }
    }
}
