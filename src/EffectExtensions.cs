/*
 * Spawns effect recipes through the shared EffectFactory, so a recipe can spawn itself:
 * effect.Spawn(position) or effect.Spawn(position, parent). A directional recipe list spawns the
 * recipe for the given direction.
 */
using UnityEngine;

public static class EffectExtensions
{
    public static GameObject Spawn(this EffectFactory.Effect effect, Vector3 position, Transform parent = null)
    {
        return Singleton<EffectFactory>.Instance.SpawnEffect(effect, position, parent);
    }

    public static GameObject Spawn(this EffectFactory.DirectionalEffects effects, Direction direction, Vector3 position, Transform parent = null)
    {
        return effects.GetEffect(direction).Spawn(position, parent);
    }
}
