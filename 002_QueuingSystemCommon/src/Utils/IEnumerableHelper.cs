/*
 * Lazily yields each element whose key, compared with the default equality comparer, has not been
 * seen yet, keeping the first element per key.
 */
using System.Collections.Generic;

namespace QueuingSystem.Common.Utils
{
    public static class IEnumerableHelper
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector)
        {
            var knownKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (knownKeys.Add(keySelector(element)))
                    yield return element;
            }
        }
    }
}
