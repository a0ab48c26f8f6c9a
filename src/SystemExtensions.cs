/*
 * Helpers on system collections for the input and message code: an array that shifts its entries
 * one slot towards the end, and a dictionary lookup that creates the missing entry.
 */
using System.Collections.Generic;

namespace system.extensions
{
    public static class SystemExtensions
    {
        /// <summary>
        /// Moves every entry one slot up in place and returns the same array: the last entry drops
        /// out and slot 0 keeps its old value until the caller writes the newest one there.
        /// </summary>
        public static T[] Shift<T>(this T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                array[i] = array[i - 1];
            }

            return array;
        }

        /// <summary>
        /// The value under key; a missing key first gets a new TValue.
        /// </summary>
        public static TValue SafeGetOrInitialize<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = new TValue();
                dictionary.Add(key, value);
            }

            return value;
        }
    }
}
