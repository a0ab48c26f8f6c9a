/*
 * Abstract base for an actor's active ability; subclasses supply the ExecuteAbility coroutine and
 * UpdateEffectedTiles. Every frame Update recomputes EffectedTiles, or empties them after an
 * interruption, and shows tile telegraphs only while PerformingAbility is set. ReadyAbility sets
 * that flag and plays the wind-up animation. PerformAbility then takes the hit or miss path
 * depending on whether the player's dominant space is among the tiles. Both paths end in
 * CompleteAbility, which records the turn, fires the completion callback, clears the flag and
 * starts the cooldown. Interrupt, hooked to the actor's interrupt event, marks the ability
 * interrupted and hides its tiles on the next frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Represents an active ability
/// </summary>
[RequireComponent(typeof(Abilities))]
public abstract class Ability : MonoBehaviour
{
    public delegate void CallBackHandler(Ability ability);

    public bool Executing = false;
    public DamageType DamageType;

    public SlowDownEffectData PerformAbilitySlowdown;
    public ZoomEffectData PerformAbilityZoom;

    public Ability.CallBackHandler CompletedAbilityCallback;
    public Ability.CallBackHandler InterruptedAbilityCallback;
    public bool UseDirectionTileIndicators;

    /// <summary>
    /// Boolean indicating whether the enemy was interrupted 
    /// from executing the ability
    /// </summary>
    public bool Interrupted = false;

    /// <summary>
    /// Last turn the ability was executed on
    /// </summary>
    public int lastTurnExecuted;

    /// <summary>
    /// Cooldown control for ability
    /// </summary>
    public Cooldown AbiltiyCooldownCtrl;

    /// <summary>
    /// Display tiles the ability will effect
    /// </summary>
    public bool ShowEffectedTiles = false;

    /// <summary>
    /// Boolean indicating whether the ability will be executed without a pause
    /// </summary>
    public bool FastExecute = false;

    #region Public Properties

    public bool PerformingAbility = false;

    #endregion

    #region Protected Properties

    protected abstract IEnumerator ExecuteAbility();

    public abstract void UpdateEffectedTiles();


    /// <summary>
    /// Determines whether the actor can execute the ability after waiting for the user's selection
    /// </summary>
    public virtual bool CanPerformAbility()
    {
        // Cooldown is the only gate here; overrides can add conditions, and the AbilityBehavior
        // tree checks this before running.
        return AbiltiyCooldownCtrl.OnCooldown == false;
    }

    /// <summary>
    /// Determines whether the ability will result in a hit
    /// </summary>
    public virtual bool ValidTargetsInArea()
    {
        return true;
    }

    #endregion
    #region Helpers

    public bool EffectingPlayersTile
    {
        get
        {
            // A null or empty tile set means nothing is threatened, so the player is never
            // reported as hit.
            if (EffectedTiles == null || EffectedTiles.Length == 0)
                return false;

            // Only the player's dominant space is tested, so an actor spanning several spaces
            // counts as hit only when that one space is covered.
            return EffectedTiles.Contains(GameInfo.Player.DominateSpace);
        }
    }

    public ActorBase Actor
    {
        // Looked up with GetComponent on each access, so it reflects whichever ActorBase sits on
        // this GameObject; it is null if there is none.
        get { return GetComponent<ActorBase>(); }
    }

    protected virtual void Awake()
    {
        // Runs in Awake so the behavior tree exists before any Start or turn logic reads
        // AbilityBehavior.
        InitAbilityBehavior();

        AbiltiyCooldownCtrl.Initialize();
    }

    protected virtual void Start()
    {
        // From here on, any interruption of the actor flags this ability and plays the interrupt
        // animation.
        Actor.OnActorInterrupted += Interrupt;
    }

    /// <summary>
    /// Task performing ability
    /// </summary>
    public Task AbilityBehavior { get; set; }

    public void Interrupt()
    {
        // Stays true until the behavior tree resets it at the next attempt. While it is set,
        // Update empties EffectedTiles and PerformAbility completes without executing.
        Interrupted = true;

        SetAnimationBool("Attack", false);
        TriggerAnimation("Interrupt");

        if (InterruptedAbilityCallback != null)
        {
            InterruptedAbilityCallback.Invoke(this);
        }
    }

    /// <summary>
    /// Init the tasks performing by this ability
    /// </summary>
    public virtual void InitAbilityBehavior()
    {
        // Gates on CanPerformAbility. On true, it clears Interrupted before running the
        // ExecuteAbility task, so an interruption from an earlier use cannot cancel this one.
        AbilityBehavior = new Sequencer(
            new IfTrue(()=> CanPerformAbility()){

                TrueTask = new Sequencer(
                    new PerformAction(()=>
                    {
                        Interrupted = false;
                    }),
                    new ExecuteAbility(this))
            })
        {
            continueOnFail = false
        };
    }

    /// <summary>
    /// Key that uniquely identifies the ability
    /// </summary>
    public virtual string Key
    {
        // Defaults to the runtime type name, for example "Cleave". AbilityController matches keys
        // against this without regard to case.
        get { return this.GetType().Name; }
    }

    protected void SetAnimationBool(string name, bool value)
    {
        // The animation helpers skip actors without an Animator instead of failing.
        if (Actor.Animator != null)
        {
            Actor.Animator.SetBool(name, value);
        }
    }

    protected void TriggerAnimation(string triggerName)
    {
        if (Actor.Animator != null)
        {
            Actor.Animator.SetTrigger(triggerName);
        }
    }

    protected void ResetAllAnimationTriggers()
    {
        if (Actor.Animator != null)
        {
            Actor.Animator.ResetAllTriggers();
        }
    }
    #endregion
    /// <summary>
    /// Update the currently highlighted tiles of the ability
    /// </summary>
    void Update()
    {
        // Snapshot taken before UpdateEffectedTiles replaces the array, so the highlight step can
        // compare old tiles with new.
        List<TileBase> prevTiles = new List<TileBase>(EffectedTiles);

        if (Interrupted)
        {
            // Emptying the set makes UpdateTileHighlights hide the telegraphs from the previous
            // frame.
            EffectedTiles = new TileBase[0];
        }
        else
        {
            UpdateEffectedTiles();
        }

        List<TileBase> newTiles = new List<TileBase>(EffectedTiles);

        UpdateTileHighlights(prevTiles.ToArray(), newTiles.ToArray());
    }

    /// <summary>
    /// Cache the tiles currently highlighted
    /// </summary>
    private List<TileBase> _CachedHighlightedTiles = new List<TileBase>();
    public TileBase[] EffectedTiles = new TileBase[] { };

    /// <summary>
    /// Single method for highlighting tiles that utilizes caching
    /// </summary>
    /// <param name="newTiles"></param>
    private void UpdateTileHighlights(TileBase[] prevTiles, TileBase[] newTiles)
    {
        // While performing, a changed set first hides the old tiles and then shows the new ones.
        // For example, with prev [A,B] and new [B,C], A and B are hidden, then B and C are shown.
        // SequenceEqual is order-sensitive, so the same tiles in a new order also count as a
        // change. The new tiles are re-shown every frame even when unchanged.
        if (PerformingAbility)
        {
            bool sameTiles = newTiles.SequenceEqual(prevTiles);

            if (!sameTiles)
                UpdateTileHighlights(false, prevTiles.ToArray());

            UpdateTileHighlights(true, newTiles);

            // The cache holds exactly what is currently telegraphed, so the cleanup branch and
            // OnDestroy know what to hide.
            _CachedHighlightedTiles = newTiles.ToList();
        }
        else if (PerformingAbility == false && _CachedHighlightedTiles.Any())
        {
            // Runs once after performing ends. Clearing the cache keeps this branch from repeating
            // on later frames.
            UpdateTileHighlights(false, _CachedHighlightedTiles.ToArray());
            _CachedHighlightedTiles.Clear();
        }
    }

    protected void UpdateTileHighlights(bool value, TileBase[] tiles)
    {
        // Routes through the virtual SetTileHighlights so subclasses can change how tiles are
        // marked.
        SetTileHighlights(value, tiles);
    }

    protected virtual void SetTileHighlights(bool value, TileBase[] tiles)
    {
        if (tiles == null)
            return;

        foreach (TileBase tile in tiles)
        {
            if (tile == null)
                continue;

            if (value)
            {
                // With direction indicators enabled, the telegraph shows the actor's facing;
                // otherwise it uses Direction.Any.
                Direction direction = UseDirectionTileIndicators
                    ? Actor.FacingDirection
                    : Direction.Any;

                tile.ShowTelegraph(Actor, DamageType, direction);
            }
            else
            {
                tile.HideTelegraph(Actor);
            }
        }
    }

    #region Ability Behaviors

    /// <summary>
    /// Prepare for the execution of the ability by playing charging effects
    /// and sounds 
    /// </summary>
    public virtual void ReadyAbility()
    {
        // Setting this enables the highlight branch in UpdateTileHighlights from the next frame
        // on.
        PerformingAbility = true;

        PlayReadyAbilityEffects();

        Debug.Log(string.Format("'{0}' ready ability: {1}"
            , Actor.gameObject.name
            , GetType().Name));
    }


    protected virtual void PlayReadyAbilityEffects()
    {
        TriggerAnimation("prepareAttack_trigger");
        SetAnimationBool("Attack", true);
    }

    private void CompleteAbility()
    {
        // Recorded from TurnController before the callback runs, so listeners see the new value.
        lastTurnExecuted = Singleton<TurnController>.Instance.turnNumber;

        if (CompletedAbilityCallback != null)
        {
            // The callback runs while PerformingAbility is still true; the flag is cleared,
            // triggers are reset and the cooldown starts only afterwards.
            CompletedAbilityCallback.Invoke(this);
        }

        PerformingAbility = false;

        ResetAllAnimationTriggers();

        AbiltiyCooldownCtrl.Activate();
    }

    /// <summary>
    /// Perform the ability during its allocated execution time
    /// </summary>
    public IEnumerator PerformAbility()
    {
        // An interrupted ability still completes: the turn is recorded, the completion callback
        // fires and the cooldown is activated, but ExecuteAbility never runs.
        if (Interrupted)
        {
            CompleteAbility();
            yield break;
        }

        Executing = true;

        // Hit or miss is decided from EffectedTiles at the moment of execution, not when the
        // ability was readied.
        if (EffectingPlayersTile)
        {
            yield return AbilityHitPlayer();
        }
        else
        {
            yield return AbilityMissPlayer();
        }

        Executing = false;
    }

    /// <summary>
    /// Wait for the player to move off the tiles from in danger area
    /// If the tiles is in danger while player is trying to move off, the 
    /// move will be cancelled
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitTillSafeToAttack()
    {

        yield return new WaitUntil(() =>
        {
            return EffectedTiles.Any(t => GameInfo.Player.IsInImportantTiles(t)) == false;
        });
    }

    protected virtual IEnumerator AbilityMissPlayer()
    {
        Debug.Log(string.Format("'{0}' missing with ability: {1}"
            , Actor.gameObject.name
            , this.GetType().Name));

        //Play Miss Effects
        PlayMissEffects();

        // Miss effects play first, then the subclass's execution runs to its end before
        // completion.
        yield return ExecuteAbility();

        CompleteAbility();
    }

    protected virtual IEnumerator AbilityHitPlayer()
    {
        Debug.Log(string.Format("'{0}' hitting with ability: {1}"
            , Actor.gameObject.name
            , this.GetType().Name));

        PlayHitEffects();

        // Only the hit path clears ShowEffectedTiles.
        ShowEffectedTiles = false;

        yield return ExecuteAbility();

        CompleteAbility();
    }

    protected virtual void PlayMissEffects()
    {
        TriggerAnimation("performAttack_trigger");
        SetAnimationBool("Attack", false);

        SoundEffectsLibraryData library = Singleton<GameInfo>.Instance.MainSfxLib;
        // The whiff sound is chosen from the main library by the actor's size.
        AudioHelper.PlaySfx(library.GetAttackWiff(Actor.Size), false, 1.0f, 1.0f, false);
    }

    protected virtual void PlayHitEffects()
    {
        TriggerAnimation("performAttack_trigger");
        SetAnimationBool("Attack", false);
    }

    /// <summary>
    /// Determine if the ability can hit using a provied source
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public virtual bool CanHit(ActorBase target)
    {
        // True if any space the target occupies is among EffectedTiles; a target occupying no
        // spaces is never hit.
        return target.OccupiedSpaces.Any(t
            => EffectedTiles.Contains(t));
    }

    public virtual bool WillEffectActor()
    {
        foreach (TileBase tile in EffectedTiles)
        {
            if (tile == null)
                continue;

            // Excludes the ability's own actor, so standing on its own tiles does not count.
            IEnumerable<IGridActor> actors = tile.OccupiedActors
                .Where(a => a != Actor);

            if (actors.Any())
                return true;
        }

        return false;
    }

    public virtual bool WillEffectActor(IGridActor actor)
    {
        foreach (TileBase tile in EffectedTiles)
        {
            if (tile == null)
                continue;

            IEnumerable<IGridActor> actors = tile.OccupiedActors
                .Where(a => a == actor);

            if (actors.Any())
                return true;
        }

        return false;
    }

    public virtual bool WillEffect(params IOccupiable[] spaces)
    {
        foreach (TileBase tile in EffectedTiles)
        {
            if (tile == null)
                continue;

            // Each tile is compared by reference against every given space; null tiles are
            // skipped.
            IEnumerable<IOccupiable> effectedSpaces = spaces.Where(s => s == (IOccupiable)tile);

            if (effectedSpaces.Any())
                return true;
        }

        return false;
    }

    public virtual bool CanHitAny(Type targetType)
    {
        foreach (TileBase tile in EffectedTiles)
        {
            if (tile == null)
                continue;

            IEnumerable<IGridActor> actors = tile.OccupiedActors
                .Where(actor =>
                {
                    Type actorType = actor.GetType();

                    // Matches the exact type or any subclass. An interface type never matches,
                    // because IsSubclassOf ignores implemented interfaces.
                    if (actorType == targetType
                        || actorType.IsSubclassOf(targetType))
                        return true;
                    else
                        return false;
                });

            if (actors.Any())
                return true;
        }

        return false;
    }

    #endregion

    #region Destructor

    protected virtual void OnDestroy()
    {
        // Hides any telegraphs still cached so they do not remain on tiles after this component is
        // destroyed.
        ClearHighlightedTiles();
    }

    protected void ClearHighlightedTiles()
    {
        if (_CachedHighlightedTiles != null)
        {
            SetTileHighlights(false, _CachedHighlightedTiles.ToArray());
        }
    }

    #endregion

}
