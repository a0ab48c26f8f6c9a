/*
 * Jitter helpers: a value moved by a random amount of at most the given range either way, per axis
 * for vectors. For example 0.5f.RandomOffset(0.1f) lies between 0.4 and 0.6.
 */
using UnityEngine;

public static class RandomOffsetExtensions
{
    public static Vector3 RandomOffset(this Vector3 value, Vector3 range)
    {
        return value + new Vector3(
            Random.Range(-range.x, range.x),
            Random.Range(-range.y, range.y),
            Random.Range(-range.z, range.z));
    }

    public static float RandomOffset(this float value, float range)
    {
        return value + Random.Range(-range, range);
    }
}
