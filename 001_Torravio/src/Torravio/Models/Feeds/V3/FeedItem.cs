/*
 * Flat data shapes for one product entry and its nested collections: ProductFeedItem carries
 * scalar fields, several of them nullable, plus four lists of parameterFeedItem, pictureFeedItem,
 * string and amount_in_stockFeedItem objects. No type has behaviour; callers set the scalar
 * properties and add entries to the lists.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Models.Feeds.V3
{
    public class ProductFeedItem
    {
        public int oid { get; set; }
        /// <summary>
        /// Nullable, so an item can have no parent value at all, which the language keeps distinct
        /// from zero.
        /// </summary>
        public int? parentOid { get; set; }
        public Guid oguid { get; set; }
        public string external_id { get; set; }
        public string name { get; set; }
        public string name2 { get; set; }
        public string code { get; set; }
        public string supplier_code { get; set; }
        public string ean { get; set; }
        public string description { get; set; }
        public string annotation { get; set; }
        public double amount_in_stock { get; set; }
        public double? availability_in_days { get; set; }
        public double? availability_in_days_min { get; set; }
        public double? availability_in_days_max { get; set; }
        public string availability_name { get; set; }
        public string unit { get; set; }
        /// <summary>
        /// The two recommended prices are nullable decimals, unlike priceInclVAT and priceExclVAT,
        /// which always hold a value and default to 0.
        /// </summary>
        public decimal? recommendedRetailPriceInclVAT { get; set; }
        public decimal? recommendedRetailPriceExclVAT { get; set; }
        public decimal priceInclVAT { get; set; }
        public decimal priceExclVAT { get; set; }
        public string currency { get; set; }
        public double vatRate { get; set; }
        public bool in_action { get; set; }
        public bool on_sale { get; set; }
        public bool recommended { get; set; }
        public bool new_product { get; set; }
        public DateTime last_update { get; set; }
        public bool inactive { get; set; }
        public string type { get; set; }

        /// <summary>
        /// The four lists are get-only and created with the object, so they are never null on a new
        /// instance; callers add to them rather than assigning a new list.
        /// </summary>
        public List<parameterFeedItem> parameters { get; } = new List<parameterFeedItem>();
        public List<pictureFeedItem> pictures { get; } = new List<pictureFeedItem>();
        public List<string> categories { get; } = new List<string>();
        public List<amount_in_stockFeedItem> stock { get; } = new List<amount_in_stockFeedItem>();
    }

    public class parameterFeedItem
    {
        public int par_oid { get; set; }
        public string par_name { get; set; }
        public string value { get; set; }
    }

    public class pictureFeedItem
    {
        public string url { get; set; }
        public int order { get; set; }
    }

    public class amount_in_stockFeedItem
    {
        public int warehouseOid { get; set; }
        public double amount_in_stock { get; set; }
    }
}
