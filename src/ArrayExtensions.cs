/*
 * Array helper: membership test on a plain array, for code that does not import System.Linq.
 */
using System;

public static class ArrayExtensions
{
    public static bool Contains<T>(this T[] array, T item)
    {
        return Array.IndexOf(array, item) >= 0;
    }
}
