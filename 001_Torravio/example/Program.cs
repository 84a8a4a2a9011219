// Reads a product feed from the JSON file given as argument and prints its name, ItemsCount and per item code, name, price and stock per warehouse.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Torravio.Models.Feeds.V3;

var options = new JsonSerializerOptions
{
    PropertyNameCaseInsensitive = true,
    // The item lists (parameters, pictures, categories, stock) are get-only, so fill them in place.
    PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate,
};
var feed = JsonSerializer.Deserialize<FeedProduktu>(File.ReadAllText(args[0]), options);

Console.WriteLine($"Feed: {feed.feedName}");
Console.WriteLine($"ItemsCount: {feed.ItemsCount}");
foreach (var item in feed.Items ?? [])
{
    Console.WriteLine($"{item.code}  {item.name}  {item.priceInclVAT} {item.currency}");
    foreach (var s in item.stock)
        Console.WriteLine($"    warehouse {s.warehouseOid}: {s.amount_in_stock}");
}
