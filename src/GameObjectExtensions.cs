/*
 * GameObject helpers for spawned effects and other attached objects. Every helper accepts a null
 * (or destroyed) object and then does nothing, so a recipe that spawned nothing can still be
 * chained: effect.Spawn(position).AttachTo(parent).SetLocalPosition(Vector3.zero).Fizzle().
 */
using DG.Tweening;
using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Removes the object after fromSize + duration seconds. It keeps its full size for fromSize
    /// seconds, then shrinks to nothing over duration before it is destroyed. With force it is
    /// removed at the same time but without the shrink, which suits objects that are not effects,
    /// such as a whole floor.
    /// </summary>
    public static void Fizzle(this GameObject gameObject, float fromSize = 0f, float duration = 0.5f, bool force = false)
    {
        if (gameObject == null)
        {
            return;
        }

        if (!force && duration > 0f)
        {
            gameObject.transform.DOScale(Vector3.zero, duration).SetDelay(fromSize);
        }

        Object.Destroy(gameObject, fromSize + duration);
    }

    /// <summary>
    /// Destroys the object as it is, after delay seconds.
    /// </summary>
    public static void Despawn(this GameObject gameObject, float delay = 0f)
    {
        if (gameObject == null)
        {
            return;
        }

        Object.Destroy(gameObject, delay);
    }

    /// <summary>
    /// Parents the object under parent while it keeps its world position; a null parent detaches
    /// it.
    /// </summary>
    public static GameObject AttachTo(this GameObject gameObject, GameObject parent)
    {
        return gameObject.AttachTo(parent == null ? null : parent.transform);
    }

    public static GameObject AttachTo(this GameObject gameObject, Transform parent)
    {
        if (gameObject == null)
        {
            return null;
        }

        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    /// <summary>
    /// Parents the object under root and places it at offset from root's origin.
    /// </summary>
    public static GameObject RootTo(this GameObject gameObject, GameObject root, Vector3 offset)
    {
        return gameObject.AttachTo(root).SetLocalPosition(offset);
    }

    public static GameObject SetLocalPosition(this GameObject gameObject, Vector3 localPosition)
    {
        if (gameObject == null)
        {
            return null;
        }

        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    public static GameObject ZeroLocalPosition(this GameObject gameObject)
    {
        return gameObject.SetLocalPosition(Vector3.zero);
    }

    public static GameObject ZeroLocalRotation(this GameObject gameObject)
    {
        if (gameObject == null)
        {
            return null;
        }

        gameObject.transform.localRotation = Quaternion.identity;
        return gameObject;
    }

    /// <summary>
    /// Returns the object's component of type T, adding one first when it has none.
    /// </summary>
    public static T SafeAddComponent<T>(this GameObject gameObject) where T : Component
    {
        var component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }

        return component;
    }

    /// <summary>
    /// True once the object has been destroyed (or for a null reference).
    /// </summary>
    public static bool IsDestroyed(this GameObject gameObject)
    {
        return gameObject == null;
    }
}
