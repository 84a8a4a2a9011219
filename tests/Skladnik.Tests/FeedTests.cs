/*
 * Check that FeedProduktu.ItemsCount, read from JSON, gives the number of items read (2 here) and
 * 0 when Items is null, instead of failing.
 */
using System.Text.Json;
using Torravio.Models.Feeds.V3;
using Xunit;

namespace Skladnik.Tests
{
    public class FeedTests
    {
        [Fact]
        public void ItemsCount_counts_the_read_items_and_is_0_without_them()
        {
            var feed = JsonSerializer.Deserialize<FeedProduktu>("{\"feedName\":\"F\",\"Items\":[{\"code\":\"A\"},{\"code\":\"B\"}]}");
            Assert.Equal(2, feed.ItemsCount);

            Assert.Equal(0, JsonSerializer.Deserialize<FeedProduktu>("{\"Items\":null}").ItemsCount);
        }
    }
}
