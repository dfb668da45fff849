/*
 * Defines ObservableGrouping, an observable collection that also carries a group key, and a
 * GroupBy for ObservableCollection that returns new groups. Each group copies its items, so later
 * changes to the source collection do not show up in the result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Egg.Forms.Shared.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<ObservableGrouping<TKey, T>> GroupBy<TKey, T>(
            this ObservableCollection<T> collection, System.Func<T, TKey> keySelector)
        {
            return new ObservableCollection<ObservableGrouping<TKey, T>>(
                collection.AsEnumerable<T>().GroupBy(keySelector).Select(g => new ObservableGrouping<TKey, T>(g.Key, g)));
        }
    }

    public class ObservableGrouping<TKey, T> : ObservableCollection<T>, IGrouping<TKey, T>
    {
        public ObservableGrouping(TKey key, IEnumerable<T> items)
        {
            Key = key;
            // Adding through Items bypasses InsertItem, so no change events fire while the group
            // is being built.
            foreach (var item in items)
                Items.Add(item);
        }

        public TKey Key { get; }
    }
}
