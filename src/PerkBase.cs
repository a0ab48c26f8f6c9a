/*
 * Base for player perks that change stats or react to game events. Each perk holds its own
 * modifier values, and PerkStore combines them across all perks. The damage, damage reduction,
 * knockback, vulnerability and meat recovery setters make the PerkStore singleton recompute its
 * passive totals; the max health setter refreshes the player's health pool instead. Event hooks
 * return false unless a subclass overrides them. StartBuff and EndBuff record the buffs this perk
 * applied, so OnDestroy can remove them along with their attached effects.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Given the "Roguelike" genre, this is used to represent a variety of character
/// 'power ups'. Some affect stats, while others may trigger abilities.
/// </summary>
public abstract class PerkBase : MonoBehaviour
{
    /// <summary>
    /// Set by PerkStore.Add. Flagged perks are left out of PerkStore.CollectedPerks, so they never
    /// count toward the collected cap and cannot be deposited.
    /// </summary>
    public bool StartingPerk;
    public PerkData Data;
    /// <summary>
    /// Holds the buffs started through StartBuff, at most one per BuffData reference. EndBuff reads
    /// it, and OnDestroy empties it.
    /// </summary>
    protected List<BuffController.ActiveBuff> _ActiveBuffs = new List<BuffController.ActiveBuff>();

    // services/local-reference
    public GridPlayerController Player
    {
        // Read from GameInfo on every access, so it always gives the current player rather than
        // one captured when the perk was created.
        get { return GameInfo.Player; }
    }

    public GameObject PlayerGo
    {
        get { return Player.gameObject; }
    }

    public Vector3 PlayerCenterOfMass
    {
        get { return Player.CenterOfMass; }
    }

    // internal    
    private float _ModfiedDropRatePercent = 1;
    /// <summary>
    /// The multipliers default to 1, so a perk that never changes them leaves the products
    /// PerkStore builds unchanged.
    /// </summary>
    private float _PotionEffectivenessMultiplier = 1;
    private float _PotionDurationMultiplier = 1;

    // members
    private bool _ShouldSurviveWithOneHp;
    private bool _ShouldIgnoreNegativePotionEffects;
    private bool _ShouldIgnoreTrapEffects;
    /// <summary>
    /// The int modifiers default to 0, so they add nothing to PerkStore's sums unless set.
    /// </summary>
    private int _MaxHealthModifer;
    private int _DamageReductionModifier;
    private int _DamageModifier;
    private int _KnockbackModifier;
    private int _EDamModifier;
    private int _MeatRecoveryModifier;

    // accessors/modifiers
    public virtual bool ShouldSurviveWithOneHp
    {
        get
        {
            return _ShouldSurviveWithOneHp;
        }
        set
        {
            _ShouldSurviveWithOneHp = value;
        }
    }

    /// <summary>
    /// Has no setter, so only an override can change it. PerkStore multiplies it into
    /// DropRateModifier; for example, 0.5 and 1.5 give 0.75.
    /// </summary>
    public virtual float ModfiedDropRatePercent
    {
        get
        {
            return _ModfiedDropRatePercent;
        }
    }

    public virtual bool ShouldIgnoreNegativePotionEffects
    {
        get
        {
            return _ShouldIgnoreNegativePotionEffects;
        }
    }

    public virtual bool ShouldIgnoreTrapEffects
    {
        get
        {
            return _ShouldIgnoreTrapEffects;
        }
    }

    public virtual float PotionEffectivenessMultiplier
    {
        get
        {
            return _PotionEffectivenessMultiplier;
        }
    }

    public virtual int MaxHealthModifer
    {
        get
        {
            return _MaxHealthModifer;
        }
        // A value equal to the current one returns before touching the player.
        // PerkStore.MaxHealthModifier sums this getter on demand rather than caching it.
        set
        {
            // no change, then escape
            if(_MaxHealthModifer == value)
            {
                return;
            }

            _MaxHealthModifer = value;

            // update health pool, our max health amount has changed
            Player.UpdateMaxHealthPool();
        }
    }

    public virtual float PotionDurationMultiplier
    {
        get
        {
            return _PotionDurationMultiplier;
        }
    }

    /// <summary>
    /// Has no backing field and is 0 unless overridden. PerkStore.PotionDrinkCountModifier sums it.
    /// </summary>
    public virtual int PotionDrinkCountModifer
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// PerkStore reads this getter through DamageReductionAmount at query time, not in
    /// UpdatePassiveModifierValues. That is why overrides such as SurroundedReducedDamagePerk's
    /// board check take effect without calling the setter.
    /// </summary>
    public virtual int DamageReductionModifier
    {
        get
        {
            return _DamageReductionModifier;
        }
        set
        {
            // Every one of these setters triggers a full recompute over all perks. Assigning three
            // modifiers in a row therefore recomputes three times.
            _DamageReductionModifier = value;
            Singleton<PerkStore>.Instance.UpdatePassiveModifierValues();
        }
    }

    public virtual int DamageModifier
    {
        get
        {
            return _DamageModifier;
        }
        set
        {
            _DamageModifier = value;
            Singleton<PerkStore>.Instance.UpdatePassiveModifierValues();
        }
    }

    public virtual int KnockbackModifier
    {
        get
        {
            return _KnockbackModifier;
        }
        set
        {
            Logger.Debug($"PERK: {GetType().Name} setting knockback power to '{value}'");
            _KnockbackModifier = value;
            Singleton<PerkStore>.Instance.UpdatePassiveModifierValues();
        }
    }

    public virtual int ValunerablityDamageModifier
    {
        get
        {
            return _EDamModifier;
        }
        set
        {
            Logger.Debug($"PERK: {GetType().Name} setting enemy damage power to '{value}'");
            _EDamModifier = value;
            Singleton<PerkStore>.Instance.UpdatePassiveModifierValues();
        }
    }

    public virtual int MeatRecoveryModifier
    {
        get
        {
            return _MeatRecoveryModifier;
        }
        set
        {
            _MeatRecoveryModifier = value;
            Singleton<PerkStore>.Instance.UpdatePassiveModifierValues();
        }
    }

    // Perk events
    public virtual bool OnAcquired()
    {
        // PerkStore discards the return value of every hook when it broadcasts an event.
        return false;
    }

    public virtual bool OnRemoved()
    {
        return false;
    }

    public virtual bool OnEnemyDefeated(IGridActor actor)
    {
        return false;
    }

    public virtual bool OnActorTakenHit(object source, ActorBase target, int amount)
    {
        return false;
    }

    public virtual bool OnPlayerTakenDamage(object source, int amount)
    {
        return false;
    }

    public virtual bool OnPlayerHitActors(List<IGridActor> hitActors, int amount)
    {
        return false;
    }

    public virtual bool OnPlayerAboutToBeDamaged(ActorBase actor, int amount)
    {
        return false;
    }

    public virtual bool OnPlayerAboutToHitActors(List<IGridActor> hitActors, int amount)
    {
        return false;
    }

    public virtual bool OnPlayerDoneAttacking()
    {
        return false;
    }

    public virtual bool OnPlayerMoveWithoutAttacking()
    {
        return false;
    }

    public virtual bool OnNewTurn(int turnNumber)
    {
        return false;
    }

    public virtual bool OnPlayerStartingSlide()
    {
        return false;
    }

    public virtual bool OnPlayerSlideAttack(int travelDistance, List<IOccupiable> attackedSpaces)
    {
        return false;
    }

    public virtual bool OnPlayerCompletedSlide()
    {
        return false;
    }

    public virtual bool OnPlayerEnterTile(TileBase tile)
    {
        return false;
    }

    public virtual bool OnPlayerLeaveTile(TileBase tile)
    {
        return false;
    }

    public virtual bool OnFloorCompleted(FloorInfo floor)
    {
        return false;
    }

    public virtual bool OnFloorReached(FloorInfo floor)
    {
        return false;
    }

    public virtual bool OnPlayerTriggerTrap(Trap trap)
    {
        return false;
    }

    public virtual bool OnPlayerFallingOffWorld()
    {
        return false;
    }

    public virtual bool OnPlayerHealthValueChanged(MinMaxInt health)
    {
        return false;
    }

    public virtual bool OnPotionDrank(PotionData potion)
    {
        return false;
    }

    public virtual bool OnPlayerArmorValueChanged(MinMaxInt armor)
    {
        return false;
    }

    // internals
    public void SetParent(PerkStore perkStore)
    {
        // Being a child of the store is what lets PerkStore.Perks find this perk through
        // GetComponentsInChildren.
        transform.SetParent(perkStore.transform);
    }

    protected void ProcPerkName()
    {
        var text = Data.PerkName;
        DisplayScrollingText(text);
    }

    protected void DisplayScrollingText(string value)
    {
        DisplayScrollingText(GameInfo.Player.ActorOverheadNotificationPosition, value);
    }

    protected void DisplayScrollingText(Vector3 spawnPos, string value)
    {
        // Spawns nothing when value.Exists() is false. The scroll duration and easing come from
        // the PerkStore singleton.
        if (value.Exists())
        {
            ScrollingCombatText.Spawn(spawnPos, value, Singleton<PerkStore>.Instance.PerkNameProcScrollDuration, Color.white, Singleton<PerkStore>.Instance.PerkNameProcScrollEase);
        }
    }

    protected void StartBuff(BuffData buffData, bool skipAnimation = false)
    {
        // A null BuffData, or one this perk already has active, is ignored. Repeated calls, such
        // as SurroundedReducedDamagePerk's check after each turn, therefore start the buff only
        // once.
        if(buffData == null || _ActiveBuffs.Any(buff => buff.Buff.Metadata == buffData))
        {
            return;
        }

        // Uses the perk's own description when the buff has none.
        var description = buffData.Description.Exists() ? buffData.Description : Data.PerkDescription;
        var buff = new BuffController.ActiveBuff()
        {
            Buff = new Buff(buffData, description, Data.PerkName, buffData.StackText)
        };

        // The proc effect is attached to the player so it follows them. It is kept on the entry so
        // EndBuff or OnDestroy can fizzle it later.
        buff.SpawnedEffectInstance = (buffData.ProccedEffect.Spawn(GameInfo.Player.CenterOfMass)).AttachTo(GameInfo.Player.gameObject);
        Singleton<BuffController>.Instance.AddBuff(buff.Buff, skipAnimation);
        _ActiveBuffs.AddIfUnique(buff);
    }

    protected void EndBuff(BuffData buffData, bool skipAnimation = false)
    {
        if (buffData == null)
        {
            return;
        }

        // Matches by BuffData reference, the same key StartBuff checks. A buff this perk never
        // started is a no-op.
        var buff = _ActiveBuffs.FirstOrDefault(b => b.Buff.Metadata == buffData);
        if (buff == null)
        {
            return;
        }

        buff.SpawnedEffectInstance.Fizzle();
        Singleton<BuffController>.Instance.RemoveBuff(buff.Buff, skipAnimation);
        _ActiveBuffs.SafeRemove(buff);
    }

    /// <summary>
    /// PerkStore.Remove and Clear call OnRemoved and then destroy the perk's GameObject, so this
    /// cleanup runs after OnRemoved. The perk's buffs and effects end when the perk does.
    /// </summary>
    private void OnDestroy()
    {
        // remove all buffs we applied
        foreach (var buff in _ActiveBuffs)
        {
            buff.SpawnedEffectInstance.Fizzle();
            Singleton<BuffController>.Instance.RemoveBuff(buff.Buff);
        }
        _ActiveBuffs.Clear();
    }
}
