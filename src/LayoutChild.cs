/*
 * Marks an element of a layout; Active tells whether it is currently shown in that layout.
 */
using UnityEngine;

public class LayoutChild : MonoBehaviour
{
    public bool Active;
}
