/*
 * Runs an effect as a component on an actor. Awake finds the ActorBase. Start spawns the start and
 * idle effects, shows the application text, grants the optional buff, and subscribes to turn,
 * floor and tile-leave events. Those events count DurationLeft down according to DurationType and
 * call RemoveStatus, which destroys the component. OnDestroy then stops the effects, ends the
 * buffs and unsubscribes. Subclasses override the stat properties, the effect getter hooks and the
 * start, stop and event methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Awake reads ActorBase from the same GameObject, and this attribute makes sure one is present.
/// </summary>
[RequireComponent(typeof(ActorBase))]
public abstract class ActorStatus : MonoBehaviour
{
    /// <summary>
    /// Buffs granted by this status, each with its spawned effect. StartBuff keeps at most one per
    /// BuffData, and EndBuffs empties the list on stop.
    /// </summary>
    protected List<BuffController.ActiveBuff> _ActiveBuffs = new List<BuffController.ActiveBuff>();

    public string BuffName;
    public BuffData BuffData;
    public EffectFactory.StatusEffect StatusEffects;
    protected GameObject IdleEffectGo;
    public ActorBase Actor;
    public object Source;

    public StatusDurationType DurationType;

    /// <summary>
    /// Counts down by one at each turn end for Turns, and at each new floor for Floors or Turns. At
    /// zero or below the status is removed.
    /// </summary>
    public int DurationLeft = 1;

    public SoundEffectsLibraryData Sfx { get { return GameInfo.Instance.MainSfxLib; } }

    protected virtual string ScrollingText_OnApplication { get { return string.Empty; } }
    protected virtual bool RootActiveEffectToCenterOfActor { get { return true; } }
    /// <summary>
    /// These stat hooks default to neutral values: zero for the additive modifiers and 1 for the
    /// incoming damage factor. Subclasses override only what they change.
    /// </summary>
    public virtual int ModifiedKnockback { get { return 0; } }
    public virtual int ModifiedAttack { get { return 0; } }
    public virtual int ModifiedVulneratility { get { return 0; } }
    public virtual int ModifiedDamageReduction { get { return 0; } }
    public virtual int ModifiedSpeedMultiplier { get; set; }
    public virtual int HealthRecoveredPerHit { get { return 0; } }
    public virtual float IncommingDamageModifierPercent { get { return 1F; } }
    public virtual bool ShouldIgnoreGroundTraps { get { return false; ; } }
    public virtual bool Incorporeal { get { return false; } }
    public virtual int ModifiedRange { get { return 0; } }

    public virtual bool ShouldAvoidDamage() { return false; }

    public void Awake()
    {
        Actor = GetComponent<ActorBase>();
    }
    /// <summary>
    /// Effects start before the events are subscribed, and an Instant status is removed only after
    /// both. It still spawns its effects and grants its buff once before OnDestroy undoes them.
    /// </summary>
    public virtual void Start()
    {
        StartStatusEffect();

        Debug.Log(GetType().Name + " Added");

        TurnController.Instance.OnNewTurnEvent += Instance_OnNewTurnEvent;
        TurnController.Instance.OnTurnEndEvent += Instance_OnTurnEndEvent;
        FloorController.Instance.OnNewFloorReached += Instance_OnNewFloorReached;
        FloorController.Instance.OnFloorCleared += Instance_OnFloorCleared;
        Actor.OnActorLeaveTile += Actor_OnActorLeaveTile;

        if (DurationType == StatusDurationType.Instant)
        {
            RemoveStatus();
        }
    }

    private void Actor_OnActorLeaveTile(ActorBase actor, IOccupiable tile)
    {
        if (DurationType == StatusDurationType.Tile)
        {
            RemoveStatus();
        }
    }

    protected virtual void Instance_OnFloorCleared(FloorInfo floor, bool skipped = false)
    {
    }

    public virtual IEnumerator OnHitByActor(IGridActor enemy, Direction direction)
    {
        yield break;
    }

    public virtual void OnPassThroughActor(IGridActor actor)

    {
    }

    /// <summary>
    /// Floors and Turns statuses both lose a point here. For example, a Turns status with 3 left
    /// that reaches a new floor drops to 2, then to 1 at the next turn end.
    /// </summary>
    protected virtual void Instance_OnNewFloorReached(FloorInfo floor)
    {
        switch (DurationType)
        {
            case StatusDurationType.Floors:
            case StatusDurationType.Turns:
                DurationLeft--;
                if (DurationLeft <= 0)
                {
                    RemoveStatus();
                }
                break;
        }
    }

    private void Actor_OnActorDieing(ActorBase actor)
    {
        RemoveStatus();
    }

    protected virtual void Instance_OnNewTurnEvent(int turnNumber)
    {
    }

    public virtual void OnStartMovement()
    {
    }

    public virtual void OnStoppedMovement()
    {
    }

    /// <summary>
    /// Only Turns statuses count here. With DurationLeft 1, the first turn end brings it to 0 and
    /// removes the status.
    /// </summary>
    protected virtual void Instance_OnTurnEndEvent(int turnNumber)
    {
        if (DurationType != StatusDurationType.Turns) { return; }

        DurationLeft--;
        if (DurationLeft <= 0)
        {
            RemoveStatus();
        }
    }

    public virtual void AboutToTakeDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
    {
    }

    /// <summary>
    /// IdleEffectGo keeps only the idle effect so it can be fizzled on stop. The start effect is
    /// left to play out on its own.
    /// </summary>
    protected virtual void StartStatusEffect()
    {
        SpawnStatusEffect(GetStartStatusEffect());
        IdleEffectGo = SpawnStatusEffect(GetIdleStatusEffect());
        DisplayOnApplicationScrollingText();
        StartBuff(BuffData);
    }

    protected virtual void StopStatusEffect(bool playEffects = true)
    {
        DespawnStatusEffect(IdleEffectGo);
        if (playEffects)
        {
            SpawnStatusEffect(GetStopStatusEffect());
        }
        EndBuffs();
    }

    /// <summary>
    /// Destroy on a component takes effect at the end of the frame, so code after this call still
    /// runs, and OnDestroy performs the cleanup.
    /// </summary>
    public void RemoveStatus()
    {
        Debug.Log(GetType().Name + " Removed");
        Destroy(this);
    }

    /// <summary>
    /// Removing handlers that were never added does nothing, so statuses removed before base.Start
    /// also clean up safely here.
    /// </summary>
    public virtual void OnDestroy()
    {
        StopStatusEffect();

        TurnController.Instance.OnNewTurnEvent -= Instance_OnNewTurnEvent;
        TurnController.Instance.OnTurnEndEvent -= Instance_OnTurnEndEvent;
        FloorController.Instance.OnNewFloorReached -= Instance_OnNewFloorReached;
        FloorController.Instance.OnFloorCleared -= Instance_OnFloorCleared;
        Actor.OnActorLeaveTile -= Actor_OnActorLeaveTile;
    }

    protected virtual EffectFactory.Effect GetStartStatusEffect()
    {
        return null;
    }

    protected virtual EffectFactory.Effect GetStopStatusEffect()
    {
        return null;
    }

    protected virtual EffectFactory.Effect GetIdleStatusEffect()
    {
        return null;
    }

    /// <summary>
    /// Returns null without spawning when a hook gives no effect. Otherwise the effect is parented
    /// to the actor, at its centre-of-mass offset unless the subclass turns that off.
    /// </summary>
    protected virtual GameObject SpawnStatusEffect(EffectFactory.Effect effect)
    {
        if (effect == null) { return null; }
        var offset = RootActiveEffectToCenterOfActor ? Actor.CenterOfMassOffset : Vector3.zero;

        return effect.Spawn(Actor.ActorPosition).RootTo(Actor.gameObject, offset);
    }

    protected virtual void DespawnStatusEffect(GameObject effect)
    {
        effect.Fizzle();
    }

    private void DisplayOnApplicationScrollingText()
    {
        DisplayScrollingText(ScrollingText_OnApplication);
    }

    protected void DisplayScrollingText(string value)
    {
        if (value.Exists())
        {
            ScrollingCombatText.Spawn(Actor.ActorOverheadNotificationPosition, value, GameInfo.Instance.DamageNumberScrollDuration);
        }
    }

    /// <summary>
    /// Skips a null BuffData or one already held (compared by metadata), so repeated calls grant a
    /// buff once. The proc effect is spawned on and attached to the player, whichever actor carries
    /// the status.
    /// </summary>
    protected void StartBuff(BuffData buffData)
    {
        if (buffData == null || _ActiveBuffs.Any(buff => buff.Buff.Metadata == buffData)) { return; }

        var activeBuffData = new BuffController.ActiveBuff
        {
            Buff = new Buff(
                 metadata: buffData
                ,description: buffData.Description
                ,source: BuffName
                ,stackText: string.Empty
            ),
        };

        activeBuffData.SpawnedEffectInstance = buffData.ProccedEffect.Spawn(GameInfo.Player.CenterOfMass).AttachTo(GameInfo.Player.gameObject);

        Singleton<BuffController>.Instance.AddBuff(activeBuffData.Buff);

        _ActiveBuffs.AddIfUnique(activeBuffData);
    }

    /// <summary>
    /// Undoes one buff from StartBuff: fizzles its effect, removes it from BuffController and drops
    /// it from the list. Null or unknown data is ignored.
    /// </summary>
    protected void EndBuff(BuffData buffData)
    {
        if (buffData == null) { return; }

        var buff = _ActiveBuffs.FirstOrDefault(b => b.Buff.Metadata == buffData);
        if (buff == null) { return; }

        buff.SpawnedEffectInstance.Fizzle();
        Singleton<BuffController>.Instance.RemoveBuff(buff.Buff);
        _ActiveBuffs.SafeRemove(buff);
    }

    /// <summary>
    /// The try lets Clear run even if one removal throws.
    /// </summary>
    private void EndBuffs()
    {
        try
        {
            foreach (var buff in _ActiveBuffs)
            {
                buff.SpawnedEffectInstance.Fizzle();
                Singleton<BuffController>.Instance.RemoveBuff(buff.Buff);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        _ActiveBuffs.Clear();
    }
}
