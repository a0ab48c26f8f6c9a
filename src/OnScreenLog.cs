/*
 * Keeps the latest log messages for an on-screen log; the oldest is dropped past MaxLines.
 */
using System.Collections.Generic;

public static class OnScreenLog
{
    public const int MaxLines = 20;

    public static readonly List<string> Lines = new List<string>();

    public static void Add(string message)
    {
        Lines.Add(message);
        if (Lines.Count > MaxLines)
            Lines.RemoveAt(0);
    }
}
