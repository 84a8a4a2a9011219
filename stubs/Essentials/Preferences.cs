// Stand-in for Xamarin.Essentials Preferences: values kept in a JSON file (FilePath) so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();
        public static string FilePath { get; set; } = "preferences.json";

        /// <summary>
        /// Only int and string overloads exist, unlike Essentials; values live in the FilePath
        /// file, not the platform store, and each call reads that file again.
        /// </summary>
        public static int Get(string key, int defaultValue) => Find(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static string Get(string key, string defaultValue) => Find(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void Set(string key, int value) => Store(key, value);
        public static void Set(string key, string value) => Store(key, value);

        static Dictionary<string, JsonElement> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
            : new Dictionary<string, JsonElement>();

        static bool Find(string key, out JsonElement v)
        {
            lock (gate) return Load().TryGetValue(key, out v);
        }

        static void Store(string key, object value)
        {
            lock (gate)
            {
                var d = Load();
                d[key] = JsonSerializer.SerializeToElement(value);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
            }
        }
    }
}
