/*
 * Lazily creates a single AppData, reachable only through Instance because the constructor is
 * private, that holds a wmsPredPohybProduktu in PohybProduktu.
 */
using System;
using Torravio.Models;
using Xamarin.Forms;
using Alvilia.Sklad.Core;

namespace Torravio.Skladnik.Services
{
    class AppData
    {
        static readonly Lazy<AppData> lazy = new Lazy<AppData>(() => new AppData());

        public static AppData Instance { get { return lazy.Value; } }

        AppData() { }

        public wmsPredPohybProduktu PohybProduktu;
    }
}
