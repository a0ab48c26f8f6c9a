/*
 * Applies one color to the particle systems, trail renderers, sprite renderers and line renderers
 * on this object, or on it and its children unless IgnoreChildren is set.
 */
using UnityEngine;

public class ColorAdaptor : MonoBehaviour, IColorable
{
    public bool IgnoreChildren;
    public Color Default = Color.white;

    public Color DefaultColor
    {
        get { return Default; }
    }

    /// <summary>
    /// Inside this method the parameterless calls resolve to Unity's own GetComponents and
    /// GetComponentsInChildren.
    /// </summary>
    T[] GetComponents<T>(bool ignoreChildren) where T : Component
    {
        if (ignoreChildren)
            return GetComponents<T>();

        // GetComponentsInChildren also includes this object itself.
        return GetComponentsInChildren<T>();
    }

    public void SetColor(Color color)
    {
        foreach (var item in GetComponents<ParticleSystem>(IgnoreChildren))
        {
            var main = item.main;
            // Writes through the main module to the particle system's start color.
            main.startColor = color;
        }

        foreach (var item in GetComponents<TrailRenderer>(IgnoreChildren))
        {
            // Trails keep their own alpha at each end, so a trail fading to alpha 0 still fades
            // after it is recolored.
            item.startColor = new Color(color.r, color.g, color.b, item.startColor.a);
            item.endColor = new Color(color.r, color.g, color.b, item.endColor.a);
        }

        foreach (var item in GetComponents<SpriteRenderer>(IgnoreChildren))
        {
            // Sprites and lines take the full color, including its alpha.
            item.color = color;
        }

        foreach (var item in GetComponents<LineRenderer>(IgnoreChildren))
        {
            item.startColor = color;
            item.endColor = color;
        }
    }
}
