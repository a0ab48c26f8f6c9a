/*
 * Base class for grid actors that can be attacked. Awake caches the child sprite components, and
 * Start hooks the actor to the turn controller's new-turn event. TakeDamage runs as a coroutine:
 * it marks the actor as damaged, may knock it back and stun it, then lowers health and plays the
 * hit effects. CanDefeat tests whether a hit would be lethal, and OnActorDestroyed passes the
 * actor itself to its listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void OnActorKilledEventHandler(IGridActor actor);

public abstract class GridActorController : ActorBase
{
    protected const string Animator_MoveBoolName = "d";
    protected const string Animator_DeathTriggerName = "death";

    [Header("Death Effects")]
    public ActorDeathData DeathData;
    public float DeathParticleSpawnOffsetTime;

    public float KnockbackTime = 0.2f;
    public bool BlocksTrace = true;
    public bool ShowMovementDebug = true;

     [HideInInspector]
    public GridDirectionalSprite spriteDirectionCtrl;
     [HideInInspector]
    public GridSpriteController spriteCtrl;
    [HideInInspector]
    public bool AttachToTile { get; set; }
    public float KnockbackDuration = 0.1f;
    public bool PlayDeathShrival = true;
    public float DeathSliverEffectDelay = 1f;
    public float DeathSliverDuration = 0.1f;
    public float DeathEffectDuration = 1.2f;

    public event OnActorKilledEventHandler ActorDestroyedEvent;

    public override bool CanBeAttacked => true;
    public virtual int TileNavigationCost => 1;

    protected override void Awake()
    {
        base.Awake();

        spriteCtrl = GetComponentInChildren<GridSpriteController>();
        spriteDirectionCtrl = GetComponentInChildren<GridDirectionalSprite>();
    }

    protected virtual void Start()
    {
        // Subclasses that override Start call base.Start, as the enemy controllers do, so that
        // OnNewTurn keeps receiving each turn number.
        Singleton<TurnController>.Instance.OnNewTurnEvent += OnNewTurn;
    }

    public bool IsInitialized()
    {
        return true;
    }

    public virtual void PlayStepEffect()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.MovementStepLight, false, 1, 1);
    }

    protected virtual void OnNewTurn(int turnNumber)
    {
    }

    public void UpdateSpriteDrawOrder()
    {
        if (spriteCtrl != null)
        {
        }
    }

    protected void SetAnimationTrigger(string animationName, bool allInstances = false)
    {
        if (Animator != null)
        {
            Animator.SetTrigger(animationName);
        }
    }

    protected virtual bool CanBeHurt()
    {
        return true;
    }

    public virtual IEnumerator TakeDamage(GameObject source, int amount, Direction direction, int knockbackPower)
    {
        // Without a health controller, or when CanBeHurt refuses, the coroutine ends with no
        // status, knockback or effect.
        if (!CanBeHurt() || HealthCtrl == null)
        {
            yield break;
        }

        ActorStatusFactory.ApplyStatus<TakenDamageStatus>(this, gameObject, StatusDurationType.Turns, 2);

        if (knockbackPower > 0)
        {
            // The knockback is yielded on, so the damage below is applied only after the actor has
            // finished sliding.
            yield return ApplyKnockback(direction, knockbackPower, KnockbackType.Slide, KnockbackDuration);
            // The one-turn stun is added only when a knockback happened, while the damaged status
            // above lasts two turns.
            ActorStatusFactory.ApplyStatus<StunnedStatus>(this, gameObject, StatusDurationType.Turns, 1);
        }

        HealthCtrl.TakeDamage(amount, source);
        TakenDamageEffect();
    }

    public override float GetCurrentHealthPercent()
    {
        return HealthCtrl.HealthPoints.percentage;
    }

    protected void BlinkEffect(Color blinkColor, int numberOfBlinks = 1)
    {
        if (Animator != null)
        {
            Animator.Blink(blinkColor, numberOfBlinks);
        }
    }

    protected virtual void TakenDamageEffect()
    {
        if (spriteCtrl != null)
        {
            // Two effects run together: a blink on the sprite child, when one was found, and a
            // white blink through the animator.
            BlinkingSpriteEffect.StartBlinkEffect(spriteCtrl.gameObject, 3, 0.5f);
        }

        BlinkEffect(Color.white);
    }

    protected virtual void DeathEffect()
    {
    }

    public virtual bool CanDefeat(int damage, Direction attackDirection)
    {
        // A hit is lethal when the damage reaches or exceeds current health: with 3 health, damage
        // 3 returns true and damage 2 returns false.
        if (HealthCtrl.HealthPoints.value <= damage)
        {
            return true;
        }

        return false;
    }

    public void OnActorDestroyed()
    {
        // This check keeps the call from failing when no listener has subscribed.
        if (ActorDestroyedEvent != null)
        {
            ActorDestroyedEvent(this);
        }
    }
}
