/*
 * Builds bindable grouped lists, each wrapped as ObservableGrouping items inside a new
 * ObservableCollection. One method groups a flat sequence by a key selector, and the other wraps
 * groups that already exist.
 */
namespace Egg.Forms.Shared.Extensions
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public static class IEnumerableExtentions
    {
        public static ObservableCollection<ObservableGrouping<TKey, T>> ObservableCollectionFromGroupBy<TKey, T>(
            this IEnumerable<T> collection, System.Func<T, TKey> keySelector)
        {
            // GroupBy orders groups by where each key first appears and keeps source order within
            // each group.
            return new ObservableCollection<ObservableGrouping<TKey, T>>(
                collection.AsEnumerable<T>().GroupBy(keySelector).Select(g => new ObservableGrouping<TKey, T>(g.Key, g)));
        }

        public static ObservableCollection<ObservableGrouping<TKey, T>> ToObservableCollection<TKey, T>(
            this IEnumerable<IGrouping<TKey, T>> collection)
        {
            return new ObservableCollection<ObservableGrouping<TKey, T>>(
                collection.Select(group => new ObservableGrouping<TKey, T>(group.Key, group)));
        }
    }
}
