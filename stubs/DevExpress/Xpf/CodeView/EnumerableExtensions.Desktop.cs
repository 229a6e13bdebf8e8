// Stand-in for DevExpress.Xpf.CodeView's sequence helpers (DevExpress not served): the index of
// the first item that matches (or -1), and adding a range of items to a collection.
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.CodeView
{
    public static partial class EnumerableExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
