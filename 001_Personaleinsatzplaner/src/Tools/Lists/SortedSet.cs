using System.Collections.Generic;

namespace Tools.Lists
{
    /// <summary>
    /// A set kept in the order of T's comparison (duplicates are dropped).
    /// </summary>
    public class SortedSet<T> : System.Collections.Generic.SortedSet<T>
    {
        public SortedSet(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}
