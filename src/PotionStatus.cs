/*
 * Shared base for potion effects on an actor, driven by its PotionData metadata. Start-up adds the
 * potion's buff, plays the activation particles and then runs the base status start; stop plays
 * the deactivation particles, removes the buff and then runs the base stop. Subclasses override
 * these hooks, reuse the category lookups for effects and colours, and scale their numbers by
 * PotencyMultiplier.
 */
using UnityEngine;
using DG.Tweening;
public abstract class PotionStatus : ActorStatus
{
    /// <summary>
    /// Holds every effect, colour and buff setting; nearly all members read it, so it has to be
    /// assigned before the status starts.
    /// </summary>
    public PotionData Metadata;
    /// <summary>
    /// Set only when the metadata has buff data; RemovePotionBuff uses it to pull the same buff
    /// back out.
    /// </summary>
    protected Buff ActiveBuff;
    protected GameObject _ProcedEffectInstance;
    protected GridPlayerController Player => GameInfo.Player;

    protected override bool RootActiveEffectToCenterOfActor => Metadata.PersistEffectAboveActor;

    protected override void StartStatusEffect()
    {
        InitializePotionBuff();
        PlayActivationEffect();
        base.StartStatusEffect();
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        if (playEffects)
        {
            if (Actor != null)
            {
                // The stop effect is skipped when playEffects is false or the actor is gone, and
                // it only follows the actor while its GameObject still exists.
                var spawnPoint = Metadata.OnStopStatusPlacedAtCenterOfMass ? Actor.CenterOfMass : Actor.ActorPosition;
                var stopEffectInstance = Metadata.PotionDeactivatedParticleEffect.Spawn(spawnPoint);
                var hasTarget = Actor.gameObject.IsDestroyed() == false;
                if (hasTarget)
                {
                    stopEffectInstance.AttachTo(Actor.gameObject);
                }
            }
        };

        RemovePotionBuff();
        base.StopStatusEffect(playEffects);
    }

    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        // Uses either the shared category effect or the potion's own active particle effect as the
        // idle effect.
        if(Metadata.PlayGenericCategoryEffect_OnPersist)
        {
            return GetGenericPersistantEffect(Metadata.Category);
        } else
        {
            return Metadata.PotionActiveParticleEffect;
        }
    }

    protected GameObject SpawnProcedEffect()
    {
        // Keeps the last spawned proc effect, replacing any earlier reference.
        _ProcedEffectInstance = Metadata.PotionProcParticleEffect.Spawn(Actor.CenterOfMass);
        return _ProcedEffectInstance;
    }

    protected virtual void InitializePotionBuff()
    {
       if(Metadata.BuffMetadata != null)
        {
            ActiveBuff = new Buff(Metadata.BuffMetadata, Metadata.Description, Metadata.Name);
            Singleton<BuffController>.Instance.AddBuff(ActiveBuff);
        }
    }

    protected virtual void RemovePotionBuff()
    {
        if(ActiveBuff != null)
        {
            Singleton<BuffController>.Instance.RemoveBuff(ActiveBuff);
        }
    }

    /// <summary>
    /// Read from PerkStore on every access, so values scale by the current perk multiplier, not the
    /// one at start.
    /// </summary>
    protected float PotencyMultiplier => Singleton<PerkStore>.Instance.PotionEffectivenessMultiplier;

    public bool ShouldIgnoreNegativeEffect()
    {
       // Checks the player's flag, not Actor's, so the answer is the same whichever actor holds
       // the status.
       return GameInfo.Player.ShouldIgnoreNegativePotionEffects;
    }

    protected virtual void PlayActivationEffect()
    {
        // Up to three visuals: the potion's use effect, optionally tinted; the category
        // application effect attached to this status object; and a coloured potion cloud at the
        // actor's position.
        var spawnPoint = Metadata.OnUsePlacedAtCenterOfMass ? Actor.CenterOfMass : Actor.ActorPosition;

        var activationEffect = Metadata.PotionUseParticleEffect.Spawn(spawnPoint);
        if (Metadata.OverrideColor)
        {
            activationEffect.SetColor(Metadata.Tint);
        }

        if (Metadata.PlayGenericCategoryEffect_OnApplication)
        {
            var genericEffect = GetGenericOnApplicationEffect(Metadata.Category).Spawn(spawnPoint);
            genericEffect.AttachTo(gameObject);
        }

        if (Metadata.ShowPotionCloud)
        {
            
            var potionCloud = Singleton<EffectFactory>.Instance.PotionCloud_OnApplication.Spawn(Actor.ActorPosition);
            // The cloud takes the category's primary colour or the metadata's override colour.
            var cloudColor = Metadata.UseCategoryCloudColor ? GetPrimaryColor(Metadata.Category) : Metadata.CloudOverrideColor;
            potionCloud.SetColor(cloudColor);
        }
    }

    protected EffectFactory.Effect GetGenericOnApplicationEffect(PotionCategory type)
    {
        // Maps the five categories to their application effects; any other value yields null.
        switch (type)
        {
            case PotionCategory.Offensive:
                return Singleton<EffectFactory>.Instance.Offensive_OnApplication;
            case PotionCategory.Defensive:
                return Singleton<EffectFactory>.Instance.Defensive_OnApplication;
            case PotionCategory.Recovery:
                return Singleton<EffectFactory>.Instance.Recovery_OnApplication;
            case PotionCategory.Utility:
                return Singleton<EffectFactory>.Instance.Utility_OnApplication;
            case PotionCategory.Negative:
                return Singleton<EffectFactory>.Instance.Negative_OnApplication;
            default:
                return null;
        }
    }

    protected EffectFactory.Effect GetGenericPersistantEffect(PotionCategory type)
    {
        // Same mapping for the persistent idle effects, also null for an unknown category.
        switch (type)
        {
            case PotionCategory.Offensive:
                return Singleton<EffectFactory>.Instance.Offensive_Persist;
            case PotionCategory.Defensive:
                return Singleton<EffectFactory>.Instance.Defensive_Persist;
            case PotionCategory.Recovery:
                return Singleton<EffectFactory>.Instance.Recovery_Persist;
            case PotionCategory.Utility:
                return Singleton<EffectFactory>.Instance.Utility_Persist;
            case PotionCategory.Negative:
                return Singleton<EffectFactory>.Instance.Negative_Persist;
            default:
                return null;
        }
    }

    protected Color GetPrimaryColor(PotionCategory type)
    {
        // Primary colours come from GameStatsData; an unknown category falls back to white.
        switch (type)
        {
            case PotionCategory.Offensive:
                return Singleton<GameInfo>.Instance.GameStatsData.OffensivePotion_PrimaryColor;
            case PotionCategory.Defensive:
                return Singleton<GameInfo>.Instance.GameStatsData.DefensivePotion_PrimaryColor;
            case PotionCategory.Recovery:
                return Singleton<GameInfo>.Instance.GameStatsData.RecoveryPotion_PrimaryColor;
            case PotionCategory.Utility:
                return Singleton<GameInfo>.Instance.GameStatsData.UtilityPotion_PrimaryColor;
            case PotionCategory.Negative:
                return Singleton<GameInfo>.Instance.GameStatsData.NegativePotion_PrimaryColor;
            default:
                return Color.white;
        }
    }


}
