/*
 * Finds which of several substrings occurs in a given string.
 */
using System.Collections.Generic;

namespace BriviFen.Utils
{
    public static class CommonUtilities
    {
        public static int IsPartOf(this IEnumerable<string> list, string parentString)
        {
            // Returns the index of the first element contained in parentString, or -1; e.g.
            // {"123B","124B"} in "M124B" gives 1.
            int result = -1;
            int i = 0;
            if (list != null && !string.IsNullOrEmpty(parentString))
            {
                foreach (string s in list)
                {
                    if (parentString.Contains(s))
                    {
                        result = i;
                        break;
                    }
                    i += 1;
                }
            }

            return result;
        }
    }
}
