/*
 * Marks a transform as a named attach point whose name is the GameObject's name.
 */
using UnityEngine;

public class AnimationSocket : MonoBehaviour
{
    public string Name { get { return gameObject.name; } }
}
