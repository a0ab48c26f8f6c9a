/*
 * GameObject extensions that send one emission command to every ParticleEmissionController on the
 * object and its children, so a whole effect hierarchy toggles with one call.
 */
using UnityEngine;

public static class ParticleEmissionControllerExtensions
{
    public static void SetToTargetEmission(this GameObject go)
    {
        // GetComponentsInChildren includes the object itself but skips inactive children by
        // default, so controllers on disabled objects are left alone.
        ParticleEmissionController[] components = go.GetComponentsInChildren<ParticleEmissionController>();
        foreach (ParticleEmissionController c in components)
        {
            c.SetToTargetEmission();
        }
    }

    public static void StopEmission(this GameObject go)
    {
        ParticleEmissionController[] components = go.GetComponentsInChildren<ParticleEmissionController>();
        foreach (ParticleEmissionController c in components)
        {
            c.StopEmission();
        }
    }

    public static void StopEmission(this GameObject go, float duration)
    {
        ParticleEmissionController[] components = go.GetComponentsInChildren<ParticleEmissionController>();
        foreach (ParticleEmissionController c in components)
        {
            c.StopEmission(duration);
        }
    }
}
