// Stand-in for Catel's dictionary extensions (not served by the registry): adds the entries of
// one dictionary to another, replacing values of repeated keys when asked to.
using System.Collections.Generic;

namespace Catel.Collections
{
    public static partial class DictionaryExtensions
    {
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> target, IDictionary<TKey, TValue> source, bool overwriteExistingKeyValues = false)
        {
            foreach (var pair in source)
            {
                if (overwriteExistingKeyValues || !target.ContainsKey(pair.Key))
                {
                    target[pair.Key] = pair.Value;
                }
            }
        }
    }
}
