// Stand-in for Catel's collection extensions (not served by the registry): adding a range of
// items to a collection, and inserting a batch into a fast observable collection.
using System.Collections.Generic;
using System.Linq;

namespace Catel.Collections
{
    public static partial class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> range)
        {
            foreach (var item in range.ToList())
            {
                collection.Add(item);
            }
        }
    }

    public partial class FastObservableCollection<T>
    {
        /// <summary>Inserts the items at the index, keeping their order.</summary>
        public void InsertItems(IEnumerable<T> collection, int index)
        {
            foreach (var item in collection.ToList())
            {
                Insert(index++, item);
            }
        }
    }
}
