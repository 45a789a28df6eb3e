using System;
using System.Collections.Generic;

namespace System.Collections.Generic
{
    /// <summary>
    /// Extension methods for IDictionaries.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Extension function to allow commutative addition of a keyValuePair to dict.
        /// </summary>
        /// <param name="dict">The dictionary having the extension method invoked on it.</param>
        /// <param name="keyValuePair">A key/value pair to add to dict.</param>
        public static void Add<TKey, TValue>(this Dictionary<TKey, TValue> dict, KeyValuePair<TKey, TValue> keyValuePair)
        {
            // The key/value pair is a struct, so only the dictionary needs a null check. A
            // duplicate key throws, just like Dictionary.Add.
            if (dict == null)
                throw new ArgumentNullException("dict");

            dict.Add(keyValuePair.Key, keyValuePair.Value);
        }

        /// <summary>
        /// Extension function to allow chaining and commutative addition of keyValuePairList to dict.
        /// </summary>
        /// <param name="dict">The dictionary having the extension method invoked on it.</param>
        /// <param name="keyValuePairList">A dictionary to add to dict.</param>
        public static void Add<TKey, TValue>(this Dictionary<TKey, TValue> dict, IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairList)
        {
            if (dict == null)
            {
                throw new ArgumentNullException("dict");
            }

            if (keyValuePairList == null)
            {
                throw new ArgumentNullException("keyValuePairList");
            }

            // Pairs are added one by one; if a duplicate key throws partway through, the pairs
            // before it stay in the dictionary.
            foreach (KeyValuePair<TKey, TValue> keyValuePair in keyValuePairList)
            {
                dict.Add(keyValuePair);
            }
        }
    }
}
