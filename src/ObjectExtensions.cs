/*
 * Lookups on a source object such as a damage or status source, which may be an actor, another
 * component or a GameObject. Get returns the source itself when it is a T, otherwise the T
 * component on the source's GameObject, otherwise null. Is tells whether Get finds one.
 */
using UnityEngine;

public static class ObjectExtensions
{
    public static T Get<T>(this object source) where T : class
    {
        if (source is T match)
        {
            return match;
        }

        var gameObject = source as GameObject;
        if (gameObject != null)
        {
            return gameObject.GetComponent<T>();
        }

        var component = source as Component;
        if (component != null)
        {
            return component.GetComponent<T>();
        }

        return null;
    }

    public static bool Is<T>(this object source) where T : class
    {
        return source.Get<T>() != null;
    }
}
