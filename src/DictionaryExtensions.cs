/*
 * Dictionary helpers that never throw on a missing or an existing key: set a value whether or not
 * the key is there yet, and remove a key that may be absent.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
    }

    public static void SafeSet<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
    }

    public static void SafeRemove<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
    {
        dictionary.Remove(key);
    }
}
