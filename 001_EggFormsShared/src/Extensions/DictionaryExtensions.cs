/*
 * Looks up a key and returns the value type's default, such as null or 0, when the key is absent,
 * instead of throwing.
 */
namespace Egg.Forms.Shared.Extensions
{
    using System.Collections.Generic;

    public static class DictionaryExtensions
    {
        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            if (!dict.ContainsKey(key))
                return default(TValue);

            return dict[key];
        }
    }
}
