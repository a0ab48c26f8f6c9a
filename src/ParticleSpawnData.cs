/*
 * Serializable description of a one-shot particle prefab. Spawn instantiates it at the location
 * plus SpawnOffset, destroys it after Duration seconds and returns its ParticleSystem. Null data
 * or a null asset spawns nothing and returns null.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleSpawnData
{
    public GameObject Asset;

    public Vector3 SpawnOffset;

    public float Duration = 5;
}

public static class ParticleSpawnDataExtensions
{
    public static ParticleSystem Spawn(this ParticleSpawnData data, Vector3 location)
    {
        if (data == null || data.Asset == null)
        {
            return null;
        }

        GameObject obj = GameObject.Instantiate(data.Asset, location + data.SpawnOffset, Quaternion.identity);
        GameObject.Destroy(obj, data.Duration);
        return obj.GetComponent<ParticleSystem>();
    }
}
