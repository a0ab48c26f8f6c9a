/*
 * Base behaviour for an actor standing on the grid: it tracks which spaces the actor occupies,
 * derives combat stats from base fields plus the ActorStatus components attached to it, and runs
 * damage, knockback, movement and teleports as coroutines. Damage goes through ApplyDamage, which
 * notifies statuses, checks avoidance, scales the amount, plays effects and then hands it to the
 * Health component. Tile moves end in Enter, which leaves every current space first, so tiles,
 * OccupiedSpaces and the enter/leave events stay in step. FixedUpdate pins the transform to the
 * first occupied space unless a slide or jump has turned snapping off.
 */
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public abstract class ActorBase : MonoBehaviour, IGridActor, IInventoryHolder
{
    #region Traps

    /// <summary>
    /// While this returns true, ApplyDamage ignores all incoming damage.
    /// </summary>
    public abstract bool IsDieing();

    #endregion

    [Header("Visuals")]
    public Transform Graphic;

    public ActorAnimationController Animator;

    /// <summary>
    /// Filled on first use by the Shadow property.
    /// </summary>
    private CharacterShadow _Shadow;

    #region Events

    /// <summary>
    /// Damage is raised by OnTakenDamage, killed by Kill, dieing by Death, interrupted by
    /// Interrupt, enter and leave by OnEnterTile and OnLeaveTile, defeated by DefeatedEnemy, and
    /// direction by the FacingDirection setter.
    /// </summary>
    public event OnActorTakenDamagedHandler OnActorDamagedEvent;
    public event OnActorKilledEventHandler OnActorKilled;
    public event OnActorDieingEventHandler OnActorDieing;
    public event OnActorInterrupted OnActorInterrupted;
    public event OnActorEnteredTileEventHandler OnActorEnteredTile;
    public event OnActorLeaveTileEventHandler OnActorLeaveTile;
    public event OnActorDefeatedEventHander OnActorDefeatedDefeated;
    public event OnActorDirectionChangedEventHandler OnActorDirectionChanged;

    #endregion

    #region Component Accessors

    protected ActorBase()
    {
    }

    public GridSpriteController SpriteController
    {
        // Searched again on every access, and inactive children are included.
        get { return GetComponentInChildren<GridSpriteController>(true); }
    }

    public CharacterShadow Shadow
    {
        get
        {
            // Unity's null comparison also matches a destroyed component, so a destroyed shadow is
            // searched for again.
            if (_Shadow == null)
            {
                _Shadow = GetComponentInChildren<CharacterShadow>();
            }
            return _Shadow;
        }
    }

    #endregion

    public virtual bool CanBeEffectedByStatuses {
        get { return true; } 
    }

    public SoundEffectsLibraryData Sfx {
        get { return Singleton<GameInfo>.Instance.MainSfxLib; }
    }
    /// <summary>
    /// Window in seconds over which hits are summed into one damage number; see DamageNumbers.
    /// </summary>
    private float m_DamageAggregationTime = 0.2f;

    #region Tile occupation

    public abstract bool CanBeAttacked { get; }
    public abstract bool CanBeKnockedBack { get; }

    public virtual bool Impassable { get { return false; } }

    #endregion

    #region Stats, Stats, and More Stats

    /// <summary>
    /// Set by Leave to the most recent single space this actor left.
    /// </summary>
    [HideInInspector]
    public IOccupiable LastSpace;

    /// <summary>
    /// Each base value here is added to the matching sum over the attached statuses in the derived
    /// stat properties below.
    /// </summary>
    public int BaseKnockbackPower = 0;
    public int BaseValnerability = 0;
    public int BaseDamageReduction = 0;
    public bool ImmuneToPoison = false;
    public bool ImmuneToFear = false;
    /// <summary>
    /// Overwritten by Initialize when enemy type data is supplied.
    /// </summary>
    public float LootSpawnPointValue = 0;

    [HideInInspector]
    public bool ShouldSkipTurn = false;
    protected float SkippingTurnDuration = 1f;

    /// <summary>
    /// Death stops this coroutine if one is set.
    /// </summary>
    protected IEnumerator KnockbackCoroutine;
    public bool KnockedBack = false;
    public bool Targeted { get; set; }

    public Vector3 ActorPosition
    {
        get { return transform.position; }
    }

    public Vector3 DamageNumbersSpawnOffset = new Vector3(0f, 3f, -5f);
    /// <summary>
    /// While false, FixedUpdate stops pinning the transform to the tile so a slide or jump tween
    /// can move it freely.
    /// </summary>
    protected bool _SnapToTile = true;
    public virtual bool ShouldIgnoreGroundBaseTraps()
    {
        return Statuses.Any(s => s.ShouldIgnoreGroundTraps);
    }

    public Vector3 BaseVisualOffset = new Vector3(0f, 0f, -0.7f);
    public Vector3 CenterOfMass
    {
        get { return ActorPosition + CenterOfMassOffset; }
    }

    public Vector3 ActorOverheadNotificationPosition
    {
        get {
            return ActorPosition + new Vector3(0f, 4f, 0f);
        }
    }

    public Vector3 CenterOfMassOffset = new Vector3(0f, 4f, 0f);
    public FloorInfo Floor { get; set; }
    public int ModifiedSpeed { get
    {
        // With no statuses the multiplier is 1, otherwise the largest status multiplier wins.
        // Example: BaseSpeed 2 and a multiplier of 4 gives 8, clamped to the default MaxSpeed of
        // 6; the result is never below 1.
        var multiplier = Statuses == null || !Statuses.Any()
            ? 1
            : Statuses.Max(s => s.ModifiedSpeedMultiplier);

        return Mathf.Clamp(BaseSpeed*multiplier, 1, MaxSpeed);
    } }
    public virtual bool CanBeTargeted { get { return true; } }
    public int HealthRecoveredPerHit { get { return Statuses.Sum(s => s.HealthRecoveredPerHit); } }
    public int Range { get { return BaseRange + Statuses.Sum(s => s.ModifiedRange); } }
    public virtual bool Friendly { get { return false; } }
    public virtual bool IgnoreRangedAttacks { get { return false; } }
    public virtual bool CanBeTeleported { get { return true; } }
    public virtual bool ShouldIgnoreNegativePotionEffects { get { return false; } }
    public virtual bool ShouldSurviveWithOneHit { get { return false; } }

    public virtual bool DisplayImmunityText { get { return true; } }
    public virtual void StopMovement()
    {
    }

    public virtual void ResumeMovement()
    {
    }

    /// <summary>
    /// Base value plus the sum of every attached status's modifier; with no statuses the base value
    /// alone.
    /// </summary>
    public virtual int AttackPower { get { return BaseAttackPower + Statuses.Sum(s => s.ModifiedAttack); } }
    public virtual int KnockbackPower { get { return BaseKnockbackPower + Statuses.Sum(s => s.ModifiedKnockback); } }
    public virtual int VulnerabilityDamageModifier {
        get {
            return BaseValnerability + Statuses.Sum(s => s.ModifiedVulneratility);
        } }
    public virtual int DamageReduction
    {
        get { return BaseDamageReduction + Statuses.Sum(s => s.ModifiedDamageReduction); }
    }

    public virtual float IncommingDamageModifierPercent
    {
        get
        {
            // The status percentages multiply together, starting from 1. Example: statuses with
            // 0.5 and 2 give 1.0; no statuses give 1.
            float damageModifier = 1;
            var modifiers = Statuses.Select(s => s.IncommingDamageModifierPercent);

            foreach (var modifier in modifiers)
            {
                damageModifier *= modifier;
            }

            return damageModifier;
        }
    }

    public bool Incorporeal
    {
        get { return Statuses.Any(s => s.Incorporeal); }
    }

    public ActorStatus[] Statuses
    {
        get
        {
            // Read fresh from the components on each access, so added or removed statuses take
            // effect at once; a destroyed game object yields an empty array.
            return gameObject == null 
                ? new ActorStatus[0] 
                : GetComponents<ActorStatus>();
        }
    }

    #endregion
    public void SetGraphicPositionOffset(Vector3 offset) {
        // Moves the animator's transform relative to its parent.
        Animator.transform.localPosition = offset;
    }

    public void ResetGraphicPosition() {
        Graphic.transform.localPosition = BaseVisualOffset;
    }


    [Header("Base stats")]
    public int BaseAttackPower = 1;
    public int BaseSpeed = 1;
    public int MaxSpeed = 6;
    public int BaseRange = 1;

    #region Abilities, inventory, and more

    public Abilities Abilities
    {
        get { return GetComponent<Abilities>(); }
    }

    private Inventory m_Inventory;
    public Inventory Inventory
    {
        get
        {
            if (m_Inventory == null)
            {
                m_Inventory = GetComponentInChildren<Inventory>();
            }
            return m_Inventory;
        }
    }
    public bool CanHaveInventory = true;
    public virtual void UpdateModifiedStats()
    {
    }
    public virtual float GetCurrentHealthPercent() {
        return -1f;
    }

    public bool IsVisable()
    {
        // Reports whether the animator's game object is active in the hierarchy.
        return Animator.gameObject.activeInHierarchy;
    }

    public void SetVisable(bool visable)
    {
        // Each part is null-checked, so an actor without an animator or shadow can still be
        // hidden.
        if (Animator != null) {
            Animator.SetVisible(visable);
        }

        if (Shadow != null)
        {
            Shadow.gameObject.SetActive(visable);
        }

    }


    #endregion

    #region IGridActor

    /// <summary>
    /// OccupiedSpaces is created here, and Enter, Leave and DominateSpace all use it, so overrides
    /// must call this before any occupancy change.
    /// </summary>
    protected virtual void Awake()
    {
        Targeted = false;
        OccupiedSpaces = new List<IOccupiable>();
        Animator = GetComponentInChildren<ActorAnimationController>();
    }

    public virtual bool BlockGridTrace { get { return true; } }

    public virtual IOccupiable DominateSpace
    {
        get
        {
            // The first occupied space counts as the actor's main space; null when it occupies
            // nothing.
            if (OccupiedSpaces == null || !OccupiedSpaces.Any())
            {
                return null;
            }

            return OccupiedSpaces[0];
        }
    }

    public List<IGridActor> OtherActorsInOccupiedTiles
    {
        get
        {
            // Collects actors from all occupied tiles, removes duplicates and removes this actor
            // itself.
            return OccupiedSpaces
                .SelectMany(t => t.OccupiedActors)
                .Distinct()
                .Except(new[]{this})
                .ToList();
        }
    }

    public virtual Direction FacingDirection {
        get { return _facingDirection; } 
        // The animator turns before the stored value changes, and listeners are told only after
        // both are updated.
        set {
            if (Animator != null) {
                Animator.SetDirection(value);
            }
            _facingDirection = value;
            if (OnActorDirectionChanged != null) {
                OnActorDirectionChanged(this,_facingDirection);
            }
        } 
    }
    private Direction _facingDirection;

    public Health HealthCtrl
    {
        get
        {
            if (_HealthCtrl == null)
            {
                _HealthCtrl = GetComponent<Health>();
            }
            return _HealthCtrl;
        }
        // Lets a caller set the health component directly; otherwise the getter fetches it from
        // this game object once.
        set { _HealthCtrl = value; }
    }

    private Health _HealthCtrl;
    public List<IOccupiable> OccupiedSpaces { get; set; }

    /// <summary>
    /// Explicit interface members hand the MonoBehaviour transform and game object to grid and
    /// inventory code.
    /// </summary>
    Transform IGridActor.transform { get { return base.transform; } }

    GameObject IGridActor.gameObject { get { return base.gameObject; } }

    Transform IInventoryHolder.transform { get { return base.transform; } }

    public virtual void Initialize(IOccupiable space, EnemyTypeData data, Action<Transform> actorEntrance = null)
    {
        _EnemyTypeData = data;
        // The actor is placed and entered first; loot value, attack, and full health from the data
        // are applied afterwards, followed by UpdateModifiedStats.
        Initialize(space, actorEntrance);

        LootSpawnPointValue = data.LootSpawnValue;
        BaseAttackPower = data.BaseAttackPower;
        // The maximum is set before SetToMax, so health starts at the data's StartingHealth.
        HealthCtrl.HealthPoints.max = data.StartingHealth;
        HealthCtrl.HealthPoints.SetToMax();
        UpdateModifiedStats();
    }

    protected EnemyTypeData _EnemyTypeData;

    public virtual void Initialize(IOccupiable space, Action<Transform> actorEntrance = null)
    {
        Floor = space.Floor;

        // Positions the transform first, so the entrance callback starts from the tile's stand
        // position.
        SetStandingPosition(space);

        if (actorEntrance != null)
        {
            actorEntrance.Invoke(Graphic);
        }

        //adds the item as child of the tile its on
        gameObject.transform.AttachTo(space.Floor);
        // Tile events are not triggered for this first placement.
        Enter(space, false);
    }

    /// <summary>
    /// Only stops knockback and raises OnActorDieing; destroying the object happens in Kill.
    /// </summary>
    public virtual void Death(object source)
    {
        if(KnockbackCoroutine!= null)
            StopCoroutine(KnockbackCoroutine);
        if (OnActorDieing != null)
            OnActorDieing(this);
    }

    public virtual void Interrupt()
    {
        if(OnActorInterrupted != null)
            OnActorInterrupted();
    }


    public ActorSize Size;
    public ActorSkin Skin;
    private bool m_RecentlyDamaged;
    /// <summary>
    /// Damage waiting to be shown as one number; see DamageNumbers.
    /// </summary>
    protected int m_DamageToBeTaken = 0;

    public virtual bool ShouldIgnoreTrapEffect(Trap trap)
    {
        return false;
    }

    public virtual void AnotherActorEnteredTile(IGridActor otherActor)
    {
    }

    public virtual void AboutToTakeDamage(int amount, DamageType damageType)
    {
        // Every status hears about the hit before avoidance is checked, so it is notified even
        // when the damage is avoided.
        foreach (var status in Statuses)
        {
            status.AboutToTakeDamage(amount, damageType, Direction.None, DamageType.Normal);
        }
    }

    public virtual bool ShouldAvoidDamage(Direction direction, DamageType damageType)
    {
        // All checks run even after one succeeds, so each one's side effects, such as the Immune
        // or Blocked text, still happen.
        var avoidDamage = false;
        if (AvoidedDamageWithImmunities(damageType))
        {
            avoidDamage = true;
        }

        if (Statuses.Any(s => s.ShouldAvoidDamage()))
        {
            avoidDamage = true;
        }

        // Gaze damage is avoided when the actor faces the same direction the damage comes from.
        if (damageType == DamageType.Gaze && FacingDirection == direction)
        {
            avoidDamage = true;
        }

        if (AvoidedBlockedDamage(damageType))
        {
            avoidDamage = true;
        }

        return avoidDamage;
    }

    protected virtual IEnumerator PlayOnTakeDamageEffects(int amount, Direction direction, DamageType damageType, object source)
    {
        // Sound and hit animation need a positive amount.
        if (amount > 0)
        {
            PlayOnHitSound();
        
            if(Animator != null)
                Animator.SetTrigger("getHit", false);
        }
        // A cursed actor hit by an actor shows "One Shot" instead of a number, matching the bonus
        // ApplyDamage adds later.
        if (IsCursed() && source.Is<ActorBase>())
        {
            ScrollingCombatText.Spawn(ActorPosition + DamageNumbersSpawnOffset,
                       "One Shot",
                       Singleton<GameInfo>.Instance.DamageNumberScrollDuration,
                       Color.white,
                       Ease.OutBack);
        }
        else
        {
            //no need to tigger this if amount is 0
            if (amount > 0)
            {
                if(Animator != null)
                Animator.Blink(Color.white);
            }
            DamageNumbers(amount);
        }

        // Waits one frame before the caller continues.
        yield return 0;
    }

    protected virtual void PlayOnHitSound()
    {
        switch (Skin)
        {
            // ActorSkin.None plays nothing.
            case ActorSkin.None:
                break;
            case ActorSkin.Flesh:
                AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.PlayerHitFlesh);
                break;
            case ActorSkin.Metal:
                AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.PlayerHitMetal);
                break;
            case ActorSkin.Rock:
                AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.HitStone);
                break;
        }
    }

    protected bool AvoidedDamageWithImmunities(DamageType damageType)
    {
        // Only poison damage is checked against an immunity here.
        if (damageType == DamageType.Poison && ImmuneToPoison)
        {
            if (DisplayImmunityText)
            {
                ScrollingCombatText.Spawn(ActorOverheadNotificationPosition,
                    "Immune",
                    Singleton<GameInfo>.Instance.DamageNumberScrollDuration,
                    Color.white,
                    DG.Tweening.Ease.OutBack);
            }
            return true;
        }

        return false;
    }

    protected bool AvoidedBlockedDamage(DamageType damageType)
    {
        // Blocked damage is always avoided and shows the Blocked text.
        if (damageType == DamageType.Blocked)
        {
            PlayerBlockedEffects();
            return true;
        }
        return false;
    }

    protected virtual void PlayerBlockedEffects() {
        ScrollingCombatText.Spawn(ActorOverheadNotificationPosition,
                "Blocked",
                Singleton<GameInfo>.Instance.DamageNumberScrollDuration,
                Color.white,
                DG.Tweening.Ease.OutBack);
    }

    protected virtual void UpdateDamageTakenStatTracking(int amount, DamageType damageType, object source)
    {
    }

    public virtual IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
   {
        // Actors that cannot be attacked or are already dying take nothing, and statuses are not
        // notified.
        if (!CanBeAttacked || IsDieing())
        {
            yield break;
        }

        AboutToTakeDamage(amount, damageType);

        if (ShouldAvoidDamage(direction, damageType))
        {
            yield break;
        }

        // The result is at least 1 and truncated to an int. Example: 3 damage, vulnerability 1,
        // reduction 2, modifier 0.5 gives (3 + (1 - 2)) * 0.5 = 1.0, so 1; 5 damage with no
        // modifiers and a 0.5 percent gives 2.5, so 2.
        amount = (int) Mathf.Max(1,(amount + (VulnerabilityDamageModifier - DamageReduction))* IncommingDamageModifierPercent);

        // Effects and the perk store see the scaled amount, before any curse bonus.
        yield return PlayOnTakeDamageEffects(amount, direction, damageType, source);

        Singleton<PerkStore>.Instance.OnActorTakenHit(source, this, amount);

        if (source == null)
        {
            Debug.LogWarning("Attack source is null");
        }
        else
        {
            // Each status's reaction to the attacker is awaited in turn before health changes.
            var actorSource = source.Get<ActorBase>();
            if (actorSource != null)
            {
                // A cursed actor struck by an actor takes 99 extra damage.
                if (IsCursed())
                    amount += 99;

                foreach (var status in Statuses)
                {
                    yield return status.OnHitByActor(actorSource, direction);
                }
            }
        }



        if (amount > 0 && HealthCtrl != null)
        {
            // Example: with 4 hit points left and 10 damage incoming, the amount becomes 3,
            // leaving the actor at 1.
            if (ShouldSurviveWithOneHit && amount >= HealthCtrl.TotalRemainingHitPoints)
            {
                amount = Mathf.Max(0, HealthCtrl.TotalRemainingHitPoints - 1);
            }

            HealthCtrl.TakeDamage(amount, source);

        }

        // The damaged event and stat tracking get the final amount, including curse bonus and
        // survive clamp.
        OnTakenDamage(amount, direction, damageType);

        UpdateDamageTakenStatTracking(amount, damageType, source);
    }

    public IEnumerator ApplyKnockback(Direction direction, int amount, KnockbackType knockbackType, float duration, int stunDuration = 1)
    {
        Debug.Log("knock back power = " + amount);
        // No occupied space, knockback immunity, or an active teleport cancels the knockback.
        if (!OccupiedSpaces.Any() || !CanBeKnockedBack || IsTeleporting)
        {
            yield break;
        }
        var startingSpace = OccupiedSpaces[0];
        var traceInfo = startingSpace.Trace(direction, true, amount);
        
        var destination = startingSpace;

        // The destination is the last space in the trace that accepts the move, or the starting
        // space if none does. Example: a trace of three spaces where only the first two accept
        // gives the second.
        foreach (var hitSpace in traceInfo.HitSpaces)
        {
            if (hitSpace.CanMoveInto(direction, true))
            {
                destination = hitSpace;
            }
        }
        // The stun is applied before the move starts, so it holds even while the actor is still
        // moving.
        if (stunDuration > 0)
        {
            ActorStatusFactory.ApplyStatus<StunnedStatus>(this, gameObject, StatusDurationType.Turns, stunDuration);
        }
        // KnockedBack is true only while the jump or slide runs.
        KnockedBack = true;

        switch (knockbackType)
        {
            case KnockbackType.Jump:
                yield return JumpSpace(destination, duration, 8f);
                break;
            case KnockbackType.Slide:
                yield return SlideSpace(destination, duration);
                break;
        }
        KnockedBack = false;

    }

    public virtual void KilledActor(IGridActor actor)
    {

    }

    private void DamageNumbers(int amount)
    {
        // Each hit adds to the pending total; the coroutine waits m_DamageAggregationTime, then
        // shows whatever has built up and zeroes it. Example: hits of 2 and 3 within 0.2 seconds
        // show a single 5.
        m_DamageToBeTaken += amount;
        StopCoroutine(AggregateDamageDisplayNumbers());
        StartCoroutine(AggregateDamageDisplayNumbers());
    }

    protected virtual void OnTakenDamage(int amount, Direction direction, DamageType type)
    {
        if(OnActorDamagedEvent != null)
            OnActorDamagedEvent(this, amount);
    }

    private IEnumerator AggregateDamageDisplayNumbers()
    {
        yield return new WaitForSeconds(m_DamageAggregationTime);
        // The actor may have been destroyed during the wait; the zero check stops a later
        // coroutine from showing an empty number after an earlier one already showed the total.
        if(this != null && m_DamageToBeTaken > 0)
        ScrollingCombatText.Spawn(ActorPosition + DamageNumbersSpawnOffset,
            m_DamageToBeTaken.ToString(),
            Singleton<GameInfo>.Instance.DamageNumberScrollDuration
            ,Singleton<GameInfo>.Instance.GameStatsData.Pink,
            Ease.OutBack);

        m_DamageToBeTaken = 0;
    }

    public virtual bool CanShareTile()
    {
        return false;
    }

    protected virtual void Kill()
    {
        //hack needed because destroy cannot be called when this item has already been destroyed
        if (gameObject == null)
        {
            return;
        }

        if(OnActorKilled != null)
            OnActorKilled(this);
        Destroy(gameObject);
    }

    public virtual bool BlocksMovement()
    {
        return false;
    }

    protected virtual IEnumerator SlideSpace(IOccupiable to, float slideDuration)
    {
        // Occupancy moves to the destination before the tween, so grid queries already see the
        // actor there during the slide.
        Leave(DominateSpace, true);
        Enter(to, true);
        _SnapToTile = false;
        yield return transform.DOMove(to.StandPosition, slideDuration).WaitForCompletion();
        // Once the actor lands, anything else on the tile is pushed one space away.
        yield return to.PushOccupiedAway(gameObject,1);
        _SnapToTile = true;

    }

    protected virtual IEnumerator JumpSpace(IOccupiable to, float duration, float height)
    {
        Leave(DominateSpace, true);
        Enter(to, true);
        _SnapToTile = false;
        yield return transform.DOJump(to.StandPosition, height, 1, duration).WaitForCompletion();
        yield return to.PushOccupiedAway(gameObject, 1);
        _SnapToTile = true;

    }

    public virtual IEnumerator PushToClosestFreeSpace()
    {
        // Tile groups are checked in the order GetTileDistances yields them; the first group with
        // any enterable tile gives a random pick, and the actor slides there in 0.1 seconds.
        var tileDistanceFromSource = ((TileBase)DominateSpace).GetTileDistances();

        foreach (var tileGroup in tileDistanceFromSource)
        {
            var openTiles = tileGroup.Value
                .Where(t => t.CanMoveInto(Direction.None, true))
                .ToList();

            if (openTiles.Any())
            {
                yield return SlideSpace(openTiles.PickRandom(), 0.1f);
                break;
            }
        }

    }

    public virtual IEnumerator PeformMove(TileBase to, Direction direction, bool faceDirection = true, bool force = false)
    {
        // Unless forced, a tile that refuses entry ends the move with nothing changed.
        if (!force && !to.CanMoveInto(direction, true))
        {
            yield break;
        }

        if (faceDirection)
        {
            FacingDirection = direction;
        }

        Leave(OccupiedSpaces[0], true);
        // Position is set before Enter, so enter handlers see the actor already on the new tile.
        SetStandingPosition(to);
        Enter(to, true);
        yield return -1;
    }

    public void WildTeleport()
    {
        // Picks a random valid spot from the first occupied tile and teleports there by force,
        // without changing facing.
        var teleportTo = ((TileBase)OccupiedSpaces.First()).GetValidRandomTeleportSpot(true);
        StartCoroutine(
            TeleportMove(
                teleportTo,
                Direction.SouthEast,
                false,
                true));
    }

    public virtual IEnumerator TeleportMove(TileBase to, Direction direction = Direction.None, bool faceDirection = false, bool force = false, bool resumeMovement = true, PortalController.TeleportTransitionStyle style = PortalController.TeleportTransitionStyle.normal)
    {
        // A null destination ends the coroutine at once.
        if (to == null || (!force && !to.CanMoveInto(direction, false, true)) && !IsDieing())
        {
            yield break;
        }

        if (faceDirection)
        {
            FacingDirection = direction;
        }

        yield return TeleportMove(to.StandPosition,style);
        // The actor enters the tile only after the travel and after anything there has been pushed
        // away.
        yield return to.PushOccupiedAway(gameObject,1);

        Enter(to, true);
        if (resumeMovement)
        {
            ResumeMovement();
        }

    }

    public virtual IEnumerator TeleportMove(Vector3 to, PortalController.TeleportTransitionStyle style = PortalController.TeleportTransitionStyle.normal)
    {
        // Movement and shadow are paused for the whole travel; the shadow is shown again
        // afterwards.
        StopMovement();
        if (Shadow != null)
        {
            Shadow.SetActive(false);
        }

        // ApplyKnockback checks this flag and refuses to act during travel.
        IsTeleporting = true;
        yield return Singleton<PortalController>.Instance.TeleportTravel(this, DominateSpace, to,style);
        IsTeleporting = false;

        if (Shadow != null)
        {
            Shadow.SetActive(true);
        }
    }

    public bool IsTeleporting;
    public bool IsFalling;
    public bool ShouldHideTileStatus;

    public void Enter(IOccupiable space, bool triggerEvents = true)
    {
        // Every existing space is left first, so a single Enter leaves the actor occupying exactly
        // this space.
        LeaveAll(triggerEvents);
        OccupiedSpaces.AddIfUnique(space);
        space.Enter(this,triggerEvents);
        OnEnterTile(space);
    }

    protected virtual void OnEnterTile(IOccupiable space)
    {
        if(OnActorEnteredTile != null)
            OnActorEnteredTile(this, space);
    }

    public void Enter(IEnumerable<IOccupiable> spaces, bool triggerEvents = true)
    {
        // Each Enter leaves all earlier spaces, so after the loop only the last space in spaces
        // stays occupied.
        foreach(var space in spaces)
        {
            Enter(space, triggerEvents);
        }
    }
	
	public void LeaveAll(bool triggerEvents = true)
    {
        // Works on a copy and clears the list first, since Leave removes entries from
        // OccupiedSpaces while the loop runs.
        var tilesCopy = new List<IOccupiable>(OccupiedSpaces);
        OccupiedSpaces.Clear();
        foreach(var space in tilesCopy)
        {
            if(space != null) {
                Leave(space,triggerEvents);
            }
        }
    }
    
    public virtual void Leave(IOccupiable tile, bool triggerEvents = true)
    {
        if (tile == null)
        {
            return;
        }

        // Remembers the space so later code can tell where the actor came from.
        LastSpace = tile;
        tile.Leave(this, triggerEvents);
        if (OccupiedSpaces.Contains(tile))
        {
            OccupiedSpaces.Remove(tile);
        }
        OnLeaveTile(tile);
    }

    protected virtual void OnLeaveTile(IOccupiable space)
    {
        if (OnActorLeaveTile != null)
            OnActorLeaveTile(this, space);
    }

    public void Leave(IEnumerable<IOccupiable> spaces, bool triggerEvents = true)
    {
        // Tells each tile the actor left and drops it from a copy that then replaces
        // OccupiedSpaces; LastSpace and OnActorLeaveTile are not touched here.
        var tilesStillOccupying = new List<IOccupiable>(OccupiedSpaces);

        foreach (var tile in spaces)
        {
            tile.Leave(this, triggerEvents);
            tilesStillOccupying.SafeRemove(tile);
        }
        OccupiedSpaces = tilesStillOccupying;
    }

    public void SetParent(IOccupiable space)
    {
        // Parents to the space's own parent while keeping the current world position.
        transform.SetParent(space.transform.parent, true);
    }

    public void SetStandingPosition(IOccupiable space)
    {
        if (space != null)
        {
            SetStandingPosition(space.StandPosition);
        }
    }

    public void SetStandingPosition(Vector3 position)
    {
        transform.position = position;
    }

    protected virtual void FixedUpdate()
    {
        // Runs every physics step, pinning the actor to its main space except during slides and
        // jumps.
        if (DominateSpace != null && _SnapToTile)
        {
            transform.position = DominateSpace.StandPosition;
        }
    }

    public void SetAnimationBool(string boolName, bool value)
    {
        if (Animator != null)
        {
            Animator.SetBool(boolName, value);
        }
    }

    #endregion

    #region kill me now

    private void OnDestroy()
    {
        // Stops pending coroutines, cancels this actor's queued blocking actions if a turn
        // controller exists, and leaves all tiles silently so none keeps a reference to a
        // destroyed actor.
        StopAllCoroutines();
        if (Singleton<TurnController>.Instance != null)
        {
            Singleton<TurnController>.Instance.BlockingActionExecutionPool.CancelActorActions(this);
        }

        LeaveAll(false);
    }

    public virtual void OnOccupiedSpaceTargeted()
    {
    }

    public virtual void OnOccupiedSpaceUnTargeted()
    {
    }

    public void DefeatedEnemy(IGridActor defeatedActor)
    {
        if(OnActorDefeatedDefeated != null)
            OnActorDefeatedDefeated(defeatedActor);
    }

    #endregion

    public bool IsCursed()
    {
        // Cursed means a CursedActorStatus is attached.
        return ActorStatusFactory.HasActorStatus<CursedActorStatus>(this);
    }

    protected void SpawnGraphic(SpineAnimationController prefab)
    {
        // A null prefab keeps the current graphic.
        if (prefab == null)
        {
            return;
        }

        // Existing children of Graphic are destroyed before the new prefab is created under it.
        foreach (var piece in Graphic)
        {
            Destroy(((Transform)piece).gameObject);
        }

        Instantiate(prefab, Graphic);
    }

    public IEnumerator Fade(int numberOfSteps,float duration,bool fadeIn)
    {
        // Runs numberOfSteps + 1 times, from 0 to 1 inclusive. Example: 4 steps over 1 second wait
        // 0.25 seconds each, setting 0, 0.25, 0.5, 0.75, 1 and taking 1.25 seconds; a fade out
        // runs the same values reversed.
        var stepDuration = duration / numberOfSteps;
        var stepAmount = 1f / numberOfSteps;
        int stepNumber = 0;
        while (stepNumber <= numberOfSteps)
        {
            var value = stepNumber * stepAmount;
            if (!fadeIn)
            {
                value = 1 - value;
            }

            Fade(value);
            yield return new WaitForSeconds(stepDuration);


            stepNumber++;
        }
    }

    protected virtual void Fade(float value)
    {
        // Value 0 tints the actor black and 1 restores white, which leaves the sprite's own
        // colours unchanged.
        Color on = Color.white;
        Color off = Color.black;
        SetColor(Color.Lerp(off, on, value));
    }

    public void SetColor(Color color)
    {
        Animator.SetColor(color);
    }
}
