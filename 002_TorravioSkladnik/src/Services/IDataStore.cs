using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace Torravio.Skladnik.Services
{
    /// <summary>
    /// Interface responsible for getting data needed for the application
    /// </summary>
    public interface IDataStore<T>
    {
        /// <summary>
        /// Looks up a single item by its oid.
        /// </summary>
        Task<T> GetItemAsync(int oid);
        Task<string> GetTitleAsync(T data);
        /// <summary>
        /// Filled by UpdateItemsAsync.
        /// </summary>
        ObservableCollection<T> Items { get; }
        Task<IEnumerable<T>> UpdateItemsAsync(string filter, bool forceRefresh = false);
    }
}
