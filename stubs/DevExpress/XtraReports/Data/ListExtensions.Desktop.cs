// Stand-in for DevExpress.Data.Extensions (DevExpress not served): the index of the first item of
// a list that matches.
using System;
using System.Collections.Generic;

namespace DevExpress.Data.Extensions
{
    public static partial class ListExtensions
    {
        public static int FindIndex<T>(this IList<T> source, Predicate<T> match)
        {
            for (int i = 0; i < source.Count; i++)
            {
                if (match(source[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
