/*
 * IList helpers that reorder items in place; Swap and InsertAtTarget return the same list so calls
 * can be chained.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenmeRex.UserControls.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Swaps items by index.
        /// </summary>
        public static IList<T> Swap<T>(this IList<T> list, int indexA, int indexB)
        {
            var tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
            return list;
        }

        public static IList<T> InsertAtTarget<T>(this IList<T> list, T data, int index)
        {
            list.Insert(index, data);
            return list;
        }

        public static void Move<T>(this IList<T> list, int sourceIndex, int targetIndex)
        {
            var item = list.ElementAt(sourceIndex);

            // Moving forward inserts after the target before removing the source, so the item
            // lands at targetIndex: moving 1 to 3 in [a,b,c,d,e] gives [a,b,c,d,b,e], then
            // [a,c,d,b,e].
            if (sourceIndex < targetIndex)
            {
                list?.Insert(targetIndex + 1, item);
                list?.RemoveAt(sourceIndex);
            }
            else
            {
                // Moving back shifts the original one place right, so it is removed at sourceIndex
                // + 1; equal indexes leave the list unchanged.
                var removeIndex = sourceIndex + 1;
                if (list?.Count + 1 > removeIndex)
                {
                    list?.Insert(targetIndex, item);
                    list?.RemoveAt(removeIndex);
                }
            }
        }
    }
}
