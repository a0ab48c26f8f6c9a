/*
 * List helpers: random picks, set-like adds and removes, and an in-place shuffle. Random draws use
 * UnityEngine.Random, so they follow its seed.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    /// <summary>
    /// One random entry; an empty list gives default.
    /// </summary>
    public static T PickRandom<T>(this List<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }

        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// count different entries in random order; a shorter list gives all of its entries.
    /// </summary>
    public static List<T> PickRandom<T>(this List<T> list, int count)
    {
        var shuffled = new List<T>(list);
        shuffled.Shuffle();

        if (count < shuffled.Count)
        {
            shuffled.RemoveRange(count, shuffled.Count - count);
        }

        return shuffled;
    }

    /// <summary>
    /// Adds the item unless it is null or already in the list.
    /// </summary>
    public static void AddIfUnique<T>(this List<T> list, T item)
    {
        if (item == null || list.Contains(item))
        {
            return;
        }

        list.Add(item);
    }

    public static void AddIfUnique<T>(this List<T> list, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            list.AddIfUnique(item);
        }
    }

    /// <summary>
    /// Removes the item if present; an absent item is no error.
    /// </summary>
    public static void SafeRemove<T>(this List<T> list, T item)
    {
        list.Remove(item);
    }

    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            var swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }
}
