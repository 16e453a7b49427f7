using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public static class ICollectionTExtensions
    {
        /// <summary>
        /// Items are added one at a time, so the target's own Add rules apply, for example a set
        /// ignores duplicates.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> list)
        {
            foreach (var item in list)
            {
                collection.Add(item);
            }
        }

        public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> list)
        {
            foreach (var item in list)
            {
                // Remove takes out only one matching entry per item, and items that are not
                // present are ignored.
                collection.Remove(item);
            }
        }

        public static decimal AggregateOrZero<T>(this IEnumerable<T> collection, Func<IEnumerable<T>, decimal> func)
        {
            // Count() may enumerate the whole sequence, and func enumerates it again, so a
            // deferred query runs twice. On an empty sequence func is never called, so an Average
            // or Max that throws on empty input is avoided.
            if (collection.Count() <= 0)
                return decimal.Zero;

            return func(collection);
        }

        /// <summary>
        /// LINQ-to-Objects GroupBy-like operator:
        /// Groups adjacent elements of source that belong together according to predicate.
        /// </summary>
        /// <param name="source">Collection to group</param>
        /// <param name="predicate">Predicate to determine whether to elements belong in the same group</param>
        /// <returns>Grouped elements</returns>
        public static IEnumerable<IEnumerable<T>> GroupAdjacentBy<T>(this IEnumerable<T> source, Func<T, T, bool> predicate)
        {
            // An empty source yields no groups at all.
            using (var e = source.GetEnumerator())
            {
                if (e.MoveNext())
                {
                    var list = new List<T> { e.Current };
                    var pred = e.Current;

                    while (e.MoveNext())
                    {
                        // Each element is compared with its direct predecessor, not with the first
                        // element of the group. With |a-b| <= 1, the input 1,2,3,5 gives [1,2,3]
                        // and [5].
                        if (predicate(pred, e.Current))
                        {
                            list.Add(e.Current);
                        }
                        else
                        {
                            yield return list;
                            // A new list is started after each yield, so groups already returned
                            // are never changed afterwards.
                            list = new List<T> { e.Current };
                        }

                        pred = e.Current;
                    }

                    yield return list;
                }
            }
        }

        /// <summary>
        /// Creates a HashSet&lt;T&gt; from an IEnumerable&lt;T&gt;
        /// </summary>
        /// <typeparam name="T">The type of the elements of source</typeparam>
        /// <param name="source">The IEnumerable&lt;T&gt; to create a HashSet&lt;T&gt; from</param>
        /// <param name="comparer">The IEqualityComparer&lt;T&gt; implementation to use when comparing values, or null to use the default IEqualityComparer&lt;T&gt; for the type of the value.</param>
        /// <returns></returns>
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer = null)
        {
            return new HashSet<T>(source, comparer);
        }
    }
}
