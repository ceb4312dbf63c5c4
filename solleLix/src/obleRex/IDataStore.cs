/*
 * Generic async store contract keyed by string id; writes report success as a bool, and listing
 * can force a refresh.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace obleRex
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
