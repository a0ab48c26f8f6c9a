/*
 * Transform helper: parents a transform under another component's transform while it keeps its
 * world position. A null parent detaches it.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform AttachTo(this Transform transform, Component parent)
    {
        transform.SetParent(parent == null ? null : parent.transform);
        return transform;
    }
}
