/*
 * Singleton holding the shockwave prefab; CreateShockwave instantiates it under the floor's
 * transform and plays it over that floor with the given epicenters, radius, strength and duration.
 */
using UnityEngine;

public class TileEffectFactory : Singleton<TileEffectFactory>
{
    public GameObject PlungeShockwavePrefab;

    public static void CreateShockwave(FloorInfo floor, IOccupiable[] epicenter, int radius, float stength,
        float duration)
    {
        ShockwaveEffect shockwaveEffect = GameObject.Instantiate(Singleton<TileEffectFactory>.Instance.PlungeShockwavePrefab,
                floor.transform)
            .GetComponent<ShockwaveEffect>();
        shockwaveEffect.Play(floor, epicenter, radius, stength, duration);
    }
}
