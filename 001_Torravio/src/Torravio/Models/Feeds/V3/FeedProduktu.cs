/*
 * Holds a product feed's descriptive fields and timestamps together with its item list, and
 * reports the item count.
 */
using System;
using System.Collections.Generic;


namespace Torravio.Models.Feeds.V3
{
    public class FeedProduktu
    {
        public string subjekt { get; set; }
        public DateTime created { get; set; }
        public DateTime updated { get; set; }
        public DateTime? onlyItemsChangedAfter { get; set; }
        public string filter { get; set; }
        public string feedName { get; set; }

        public int ItemsCount
        {
            get
            {
                // Items has a public setter, so it can be set to null; the count then reads 0
                // instead of throwing.
                if (this.Items == null)
                {
                    return 0;
                }
                else
                {
                    return this.Items.Count;
                }
            }
        }

        /// <summary>
        /// Starts as an empty list, so a new feed reports zero items.
        /// </summary>
        public List<ProductFeedItem> Items { get; set; } = new List<ProductFeedItem>();


    }
}
