// Stand-in for Catel's collection extensions (not served by the registry): runs an action on
// each item in turn.
using System;
using System.Collections.Generic;

namespace Catel.Collections
{
    public static partial class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (var item in collection)
            {
                action(item);
            }
        }
    }
}
