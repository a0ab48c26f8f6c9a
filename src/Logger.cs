/*
 * Logging helpers that send each message to the Unity console at the matching severity and repeat
 * it on the on-screen log. A Clear helper empties the editor console.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class Logger
{
    /// <summary>
    /// Finds the internal LogEntries type in UnityEditor.dll by reflection and calls its static
    /// Clear. It needs the editor assembly, so it works only inside the Unity Editor.
    /// </summary>
    public static void Clear()
    {
        var type = Type.GetType("UnityEditorInternal.LogEntries,UnityEditor.dll");
        var method = type.GetMethod(
            "Clear",
            BindingFlags.Static | BindingFlags.Public);
        method.Invoke(null, null);
    }

    public static void Debug(string msg)
    {
        UnityEngine.Debug.Log(msg);
        OnScreenLog.Add(msg);

    }

    public static void Warning(string msg)
    {
        UnityEngine.Debug.LogWarning(msg);
        OnScreenLog.Add(msg);
    }

    public static void Error(string msg)
    {
        UnityEngine.Debug.LogError(msg);
        OnScreenLog.Add(msg);
    }
}
