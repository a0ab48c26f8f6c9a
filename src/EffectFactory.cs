/*
 * Spawns visual effect prefabs from Effect recipes assigned in the Inspector, acting as the single
 * shared factory. Every spawn path ends in SpawnEffectInstance, which instantiates the prefab,
 * optionally parents it, recolours it, schedules its fizzle-out and adds a LightReciever according
 * to the recipe's flags. Directional effects are lists of recipes tagged by Direction, and
 * GetEffect picks one for a facing. A missing recipe or prefab yields no spawn and a null result
 * rather than an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectFactory : Singleton<EffectFactory>
{
    /// <summary>
    /// A spawn recipe; the flags below are read only by SpawnEffectInstance, in the order parent,
    /// colour, fizzle, light.
    /// </summary>
    [Serializable]
    public class Effect
    {
        public GameObject Prefab;
        /// <summary>
        /// Zero or negative means Fizzle is never scheduled, so the instance stays until something
        /// else removes it.
        /// </summary>
        public float Duration = 0;
        public Vector3 Offset;
        public bool OverrideColor;
        public Color Color;
        /// <summary>
        /// Passed to Fizzle together with Duration and ignored while Duration is not positive.
        /// </summary>
        public float FizzleDuration = 0.5f;
        /// <summary>
        /// On by default, so every spawned instance gets a LightReciever unless this is cleared.
        /// </summary>
        public bool EffectedByLight = true;
    }

    /// <summary>
    /// Groups the four recipes of one status lifecycle; it has no logic, so any slot may be left
    /// empty and will spawn nothing through SpawnEffect.
    /// </summary>
    [Serializable]
    public class StatusEffect
    {
        public Effect OnActivateEffect;
        public Effect OnActiveEffect;
        public Effect OnDeactivateEffect;
        public Effect OnProcEffect;
    }

    [Serializable]
    public class DirectionalEffect : Effect
    {
        public Direction Direction;
    }

    [Serializable]
    public class DirectionalEffects
    {
        public List<DirectionalEffect> Effects;

        /// <summary>
        /// Returns the first recipe whose Direction matches, so with duplicates the earlier entry
        /// wins; no match returns null, which SpawnEffect treats as nothing to spawn.
        /// </summary>
        public Effect GetEffect(Direction direction)
        {
            return Effects.FirstOrDefault(e=> e.Direction == direction);
        }
    }

    public GameObject ScrollingCombatTextAsset;

    public Effect DeathEffectb;

    public Effect ComicStyleFocus;

    [Header("Pickups")]
    public Effect KeyPickupEffect;
    public Effect Pickup_SpawnEffect;

    [Header("Dash movement")]
    public Effect Dash_NorthWest;
    public Effect Dash_NorthEast;
    public Effect Dash_SouthWest;
    public Effect Dash_SouthEast;
    public DirectionalEffects DashTrail;
    public Effect Rockfall;


    [Header("Actor Statuses")]
    public Effect Status_Confusion;
    public Effect Status_Strength;
    public Effect Status_BlinkingStrikes;
    public Effect Status_Fear;
    public Effect Status_Poison;
    public Effect Status_StoneSkin;
    public Effect Status_Spear;

    [Header("Tile Statuses")]
    public Effect TileStatus_Gassy;
    public Effect TileStatus_Portal_Armed;
    public Effect TileStatus_Portal_Indicator;
    public Effect PortalProc_Effect;

    public Effect TileEffect_Break_FlyUp;
    public Effect TileEffect_Break_FallDown;
    public Effect TileStatus_DarkFlame;
    public Effect TileStatus_CreepingVine;

    [Header("Perks")]
    public Effect Perk_TapDancing_Atk;
    public Effect Perk_TapDancing_Def;

    public Effect Perk_Payback_Proc;

    [Header("Actor Effects")]
    public GameObject ActorShadowPrefab;

    [Header("Impacts")]
    public Effect PoisonImpact;
    public DirectionalEffects AttackImpactEffect;
    public Effect GetHitEffect;

    [Header("Other")]
    public Effect TeleportStart;
    public Effect DangerIndicator;
    public Effect Other_Coins;

    [Header("Status")]
    public Effect SpeedUpEffect;
    public Effect SpeedDownEffect;
    public Effect StunIdleEffect;
    public Effect StunIdleEffect_Huge;
    public Effect CurseIdleEffect;
    public Effect LeechIdleEffect;
    public Effect LeechThrowEffect;
    public Effect WeakenIdleEffect;
    public Effect LongRangeIdleEffect;
    public Effect ShrubIdleEffect;
    public Effect BurningIdleEffect;
    public Effect ProtectAllyBeamArchEffect;

    [Header("Poison")]
    public Effect PoisonImpactEffect;
    public Effect PoisonCloundsEffect;

    [Header("Potion Effects")]
    public Effect PotionCloud_OnApplication;

    [Header("Offensive Effects")]
    public Effect Offensive_OnApplication;
    public Effect Offensive_OnProc;
    public Effect Offensive_Persist;

    [Header("Recovery Effects")]
    public Effect Recovery_OnApplication;
    public Effect Recovery_OnApplication_Tiny;
    public Effect Recovery_OnProc;
    public Effect Recovery_Persist;
    
    [Header("Defensive Effects")]
    public Effect Defensive_OnApplication;
    public Effect Defensive_OnProc;
    public Effect Defensive_Persist;

    [Header("Utility Effects")]
    public Effect Utility_OnApplication;
    public Effect Utility_OnProc;
    public Effect Utility_Persist;

    [Header("Negative Effects")]
    public Effect Negative_OnApplication;
    public Effect Negative_OnProc;
    public Effect Negative_Persist;

    [Header("Potions")]
    public Effect Potion_Leech_Proc;
    public Effect Potion_Empowered_Proc;

    [Header("Impacts")] 
    public Effect Impact_1;
    public Effect GasImpact;

    [Header("Tile Impacts")]
    public Effect TileImpact_Big;
    public Effect TileImpact_Big_2x2;

    [Header("Stone")]
    public Effect Stone_HitChip;

    [Header("Revival")]
    public Effect Revival_Player;

    [Header("Radial")]
    public Effect Radial_Pull;
    public Effect Radial_Push;

    /// <summary>
    /// Waits on a coroutine owned by this factory, in scaled time, then spawns with no parent; the
    /// instance is not returned, and deactivating or destroying the factory's object before the
    /// delay ends cancels the spawn.
    /// </summary>
    public void SpawnDelayedEffect(Effect effect, Vector3 position, float delay)
    {
        StartCoroutine(SpawnDelayedEffectAsync(effect, position, delay));
    }

    private IEnumerator SpawnDelayedEffectAsync(Effect effect, Vector3 position, float delay)
    {
        yield return new WaitForSeconds(delay);
        SpawnEffectInstance(effect, position);
    }

    public GameObject SpawnEffect(Effect effect, Vector3 position, Transform parent = null)
    {
        return SpawnEffectInstance(effect, position, parent);
    }

    private GameObject SpawnEffectInstance(Effect effect, Vector3 position, Transform parent = null)
    {
        if (effect == null || effect.Prefab == null)
        {
            return null;
        }

        // Spawned at position plus Offset with no rotation, e.g. position (2, 0, 3) and Offset (0,
        // 1, 0) give (2, 1, 3).
        var asset = Instantiate(effect.Prefab, position + effect.Offset, Quaternion.identity);

        if (parent != null)
        {
            // When parented, the local position is then set to Offset, so the effect sits at
            // Offset relative to the parent and the position argument no longer decides where it
            // ends up.
            asset.AttachTo(parent).SetLocalPosition(effect.Offset);
        }

        if (effect.OverrideColor)
        {
            asset.SetColor(effect.Color);
        }

        if (effect.Duration > 0)
        {
            asset.Fizzle(effect.Duration, effect.FizzleDuration);
        }

        if (effect.EffectedByLight)
        {
            asset.AddComponent<LightReciever>();
        }

        return asset;
    }
}
