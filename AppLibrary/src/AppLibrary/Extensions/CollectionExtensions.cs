/*
 * Adds key-based de-duplication of sequences and an add-or-overwrite for dictionaries.
 */
using System.Collections.Generic;

namespace AppLibrary.Extensions
{
    public static class CollectionExtensions
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>
        (this IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                // HashSet.Add is false for a key already seen, so only the first element per key
                // is yielded, in source order, lazily as the result is enumerated.
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static bool Add<T, S>(this Dictionary<T, S> dictionary, T key, S value)
        {
            // Returns true only for a new key; an existing key gets its value overwritten and
            // false.
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
                return false;
            }
            else
            {
                dictionary.Add(key, value);
                return true;
            }
        }
    }
}
