/*
 * Runs the player's grid avatar as a MonsterLove state machine over PlayerStates, where methods
 * named like Idle_Enter, LongPlunge_Update or SlideAttack_Exit are bound by name and Enter methods
 * returning IEnumerator run as coroutines. In Idle, input or a fear status calls StartMovement,
 * which enters StartingSlide; that state picks a movement variant from the active statuses. Slides
 * are DOTween paths whose waypoint callbacks move tile occupancy one tile at a time. OnSlideStop
 * then chooses SlideAttack or EndingTurn, and EndingTurn counts actions, may advance the
 * TurnController and returns to Idle. Floor changes are started by public methods that store
 * parameters in fields before switching to the plunge or bonk states that read them.
 */
using DG.Tweening;
using MonsterLove.StateMachine;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class GridPlayerController : GridActorController
{
    #region Player Events

    /// <summary>
    /// Raised by Endinglunge when EndingPlunge_Enter lands the player on the new floor's starting
    /// tile.
    /// </summary>
    public delegate void EndingPlungeEventHandler();
    public event EndingPlungeEventHandler OnEndingPlunge;

    /// <summary>
    /// Raised by StartingPlunge, which every plunge entry state calls after the player has left its
    /// tiles.
    /// </summary>
    public delegate void StartingPlungeEventHandler();
    public event StartingPlungeEventHandler OnStartingPlunge;


    /// <summary>
    /// Raised at the end of StartingSlide_Enter once a movement variant has been chosen; it is not
    /// raised when the player occupies no space and the turn ends at once.
    /// </summary>
    public delegate void StartingSlideEventHandler();
    public event StartingSlideEventHandler OnStartingSlide;

    #endregion


    #region Editor

    /// <summary>
    /// Combined with the perk store's MaxHealthModifier in Start and UpdateMaxHealthPool to give
    /// the health maximum.
    /// </summary>
    public int StartingMaxHealth = 3;
    public int StartingArmorValue = 0;
    /// <summary>
    /// Multiplied by the sum of the statuses' ModifiedSpeedMultiplier values in ActionsPerTurn.
    /// </summary>
    public int BaseAcionsPerTurn = 1;

    public PlayerAvatarData AvatarData;
    public PlayerPropertyData Properties;
    public ActorEmpoweredSlideVisualController EmpoweredSlideCtrl;
    public ActorEmpoweredAttackEffectController EmpoweredAttackEffectCtrl;
    public ActorLightninghEffectController LightningEffectCtrl;


    /// <summary>
    /// Set by StopMovement and cleared by ResumeMovement; while set, the charge and incorporeal
    /// waypoint handlers do not rebuild their paths.
    /// </summary>
    private bool _SlidePaused = false;
    /// <summary>
    /// Counts actions in EndingTurn_Enter and is reset to zero once it reaches ActionsPerTurn and a
    /// new turn has run.
    /// </summary>
    private int _ActionsTakenThisTurn;
    /// <summary>
    /// One of the conditions CanMove checks; while true, no input starts a move.
    /// </summary>
    [HideInInspector] public bool MovementDisabled = false;
    /// <summary>
    /// Holds the direction of the last started move after any confusion reversal, so StartMovement
    /// can refuse a repeat of it while the sequential cooldown runs.
    /// </summary>
    [HideInInspector] public Direction PrevMoveDirection = Direction.None;
    #endregion

    #region State

    /// <summary>
    /// Created in Awake so state queries such as IsDieing and CanMove work from Start onward.
    /// </summary>
    private StateMachine<PlayerStates> _StateCtrl;
    /// <summary>
    /// Tile the current slide, charge or teleport segment started from; each path recalculation
    /// overwrites it.
    /// </summary>
    private TileBase _StartingTile;
    /// <summary>
    /// Landing tile for plunges and bonks, written by PlungeToNewFloor, BonkToFloor and
    /// EndLongPlunge and read when the player is placed on the new floor.
    /// </summary>
    private TileBase _newFloorStartingTile;
    /// <summary>
    /// Destination floor handed to the perk store on landing; before it is overwritten, the
    /// previous value moves to _PreviousFloor.
    /// </summary>
    private FloorInfo _newFloor;
    private bool _FirstPlunge;
    private FloorInfo _PreviousFloor;
    /// <summary>
    /// Tiles still to be reached by the active path tween, in order; waypoint handlers dequeue them
    /// as the player arrives, and AbortSlide sets it to null.
    /// </summary>
    private Queue<TileBase> _SlidePath;
    private Tween _SlideTween;
    /// <summary>
    /// Trace from the starting tile that ReCalculateSlide builds the normal slide path from.
    /// </summary>
    private Datatypes.TileHitTraceInfo _SlideTrace;
    /// <summary>
    /// Position recorded when LongPlunge starts; the sway in LongPlunge_Update oscillates around
    /// it.
    /// </summary>
    private Vector3 _LongPlungeBasePosition;
    /// <summary>
    /// Number of tiles entered during the current move, reset in StartingSlide_Enter; it scales
    /// tile, camera and actor punches and is passed to the perk store on attacks.
    /// </summary>
    private int _DistanceSlid;
    /// <summary>
    /// Set when a recalculation finds a non-empty path; OnStartSlide plays the dash start effects
    /// only when it is true.
    /// </summary>
    private bool _WillTravelDistanceWithSlide;
    private float _FloorTransistionDuration;
    private float _ReversePlunge_Up_Duration;
    private float _ReversePlunge_Height;
    private float _LongPlungeDistance;
    /// <summary>
    /// Three input timers counted down in Update with unscaled time; CanMove and StartMovement read
    /// them.
    /// </summary>
    private float _MoveCooldownTime;
    private float _SequentialMoveCooldownTime;
    private float _EndTurnPauseTime;
    private float _TakenDamageInputCooldownTime;
    /// <summary>
    /// Set by any non-poison damage and cleared in Idle_Enter; while set, ShouldAvoidDamage reports
    /// true, so later hits before the next Idle are reduced to zero.
    /// </summary>
    private bool BeenHurtThisTurn;
    /// <summary>
    /// Set when an attack hits at least one actor; EndingTurn_Enter reads and clears it to report
    /// moves that hit nothing.
    /// </summary>
    private bool AttackedEnemyThisTurn;
    /// <summary>
    /// Attacks still running; each Attack(IAttackable) adds one on entry and removes it after its
    /// closing wait, and the parameterless Attack waits for it to reach zero.
    /// </summary>
    private int _PendingAttacks;
    /// <summary>
    /// Extra lives; Dieing_Enter switches to Reviving while this is above zero, and Reviving_Enter
    /// uses one up.
    /// </summary>
    public int CheatDeathChances;
    /// <summary>
    /// Bonk sequence parameters copied in by BonkToFloor and read by BonkToFloor_Enter.
    /// </summary>
    private float _PreBonkDuration;
    private float _PostBonkDuration;
    private Ease _PreBonkEase;
    private Ease _PostBonkEase;
    private float _BonkHeight;
    private Vector3 _BonkPosition;
    /// <summary>
    /// Coroutine factory run by BonkToFloor_Enter after the downward bonk move and before the jump
    /// to the new tile.
    /// </summary>
    private Func<IEnumerator> _Callback;
    private Action _StartPlungeCallback;
    public AnimationClip BonkCameraAnimation;
    /// <summary>
    /// Current punch tween on the transform; KillActorTweens stops it before another punch or move
    /// starts.
    /// </summary>
    private Tweener _ActorTween;
    /// <summary>
    /// Last tile entered that is a NormalTile with no tile status; GetDropInTile searches outward
    /// from it after a fall off the world.
    /// </summary>
    public TileBase LastNormalTile;
    public ActorEnrageVisualController EnrageVisualCtrl;
    public VulnerabilityVisualEffectController VulnerabilityVisualCtrl;
    /// <summary>
    /// Current tile plus every tile traced along the four diagonal lanes from it, rebuilt on each
    /// tile entry.
    /// </summary>
    public List<TileBase> PlayerLaneTiles;
    /// <summary>
    /// Danger marker spawned over the player when the current tile is threatened.
    /// </summary>
    public GameObject DangerIndicator;
    /// <summary>
    /// Polled once per frame by PowerfulCharge_Enter; the charge waypoint handler sets it when the
    /// charge has ended.
    /// </summary>
    private bool _CompletedCharge;
    /// <summary>
    /// Same role as _CompletedCharge for IncorporealSlide_Enter.
    /// </summary>
    private bool _CompletedIncorporealSlide;
    private Vector3 _StartPlungePosition;
    /// <summary>
    /// Tiles on the planned normal-slide path that have not yet been reached; reset when a move
    /// starts, trimmed as tiles are reached and cleared at turn end.
    /// </summary>
    private List<TileBase> _ImportantTiles = new List<TileBase>();

    #endregion


    #region Properties

    /// <summary>
    /// Perk damage bonus is added and the total clamped to 1..10; for example base 3 with modifier
    /// -5 gives 1, and base 8 with modifier +4 gives 10.
    /// </summary>
    public override int AttackPower => Mathf.Clamp(base.AttackPower + Singleton<PerkStore>.Instance.DamageModifierValue,1,10);
    public override int KnockbackPower => base.KnockbackPower + Singleton<PerkStore>.Instance.KnockbackModifierValue;
    public override int VulnerabilityDamageModifier => base.VulnerabilityDamageModifier + Singleton<PerkStore>.Instance.ValunerablityDamageModifierValue;
    public override int DamageReduction => base.DamageReduction + Singleton<PerkStore>.Instance.DamageReductionAmount;
    public int MeatRecoveryAmount => Singleton<GameInfo>.Instance.GameStatsData.BaseRecoveryItemRestoreAmount + Singleton<PerkStore>.Instance.MeatRecoveryAmountModifier;

    public override bool ShouldSurviveWithOneHit => Singleton<PerkStore>.Instance.ShouldSurviveWithOneHit;
    /// <summary>
    /// Example: base 1 with statuses contributing 1 and 2 gives 3 actions. With no statuses the sum
    /// is 0, so the check in EndingTurn_Enter passes on every action.
    /// </summary>
    public int ActionsPerTurn => BaseAcionsPerTurn * Statuses.Sum(s => s.ModifiedSpeedMultiplier);

    public Vector3 CameraFocusPosition => ActorPosition + Properties.CameraFocusPositionOffset;

    public override bool CanBeKnockedBack => true;

    /// <summary>
    /// Fear swaps in a separate speed curve; ReCalculateSlide evaluates it to get the path
    /// duration.
    /// </summary>
    public AnimationCurve SlideCurve
    {
        get
        {
            if (ActorStatusFactory.HasActorStatus<FearActorStatus>(this))
            {
                return Properties.SlideSpeedCurve_Feared;
            }

            return Properties.SlideSpeedCurve;
        }
    }
    /// <summary>
    /// Divisor for the normal slide's tile count before curve evaluation; fear is checked first, so
    /// it wins over a speed potion.
    /// </summary>
    public float SlideTimeScale
    {
        get
        {
            if (ActorStatusFactory.HasActorStatus<FearActorStatus>(this))
            {
                return Properties.FearTileTimeScale;
            }

            if (ActorStatusFactory.HasActorStatus<SpeedPotionStatus>(this))
            {
                return Properties.SpeedPotionTileTimeScale;
            }

            return Properties.TileTimeScale;
        }
    }

    public override bool ShouldIgnoreNegativePotionEffects => Singleton<PerkStore>.Instance.IgnoreNegativePotionEffects;

    /// <summary>
    /// First occupied space, or null when the player occupies nothing, for example in the middle of
    /// a plunge.
    /// </summary>
    TileBase _CurrentTile
    {
        get
        {
            if (!OccupiedSpaces.Any())
            {
                return null;
            }

            return (TileBase)OccupiedSpaces[0];
        }
    }

    /// <summary>
    /// Hidden from targeting while a disguise potion is active or while dying or reviving.
    /// </summary>
    public override bool CanBeTargeted => !ActorStatusFactory.HasActorStatus<DisguisePotionStatus>(this) && !IsDieing();


    #endregion



    #region Unity

    /// <summary>
    /// Registers the instance in GameInfo and the world blackboard so other systems can find the
    /// player before Start runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GameInfo.Player = this;
        WorldBlackBoard.Player.Value = this;
        FacingDirection = Direction.SouthEast;
        _StateCtrl = StateMachine<PlayerStates>.Initialize(this);
    }

    /// <summary>
    /// Color is set before base.Start; the Idle transition subscribes swipe input through
    /// Idle_Enter.
    /// </summary>
    protected override void Start()
    {
        SetColor(Color.black);
        base.Start();

        _StateCtrl.ChangeState(PlayerStates.Idle);
        HealthCtrl.HealthPoints.OnValueChanged += Singleton<PerkStore>.Instance.OnPlayerHealthValueChanged;
        // Maximum is set before SetToMax, so the player starts at full health including the perk
        // bonus.
        HealthCtrl.HealthPoints.max = StartingMaxHealth + Singleton<PerkStore>.Instance.MaxHealthModifier;
        HealthCtrl.HealthPoints.SetToMax();
        HealthCtrl.ArmorPoints.OnValueChanged += Singleton<PerkStore>.Instance.OnPlayerArmorValueChanged;
        HealthCtrl.ArmorPoints.value = StartingArmorValue;

        // Effect controllers are created as children so they follow the player.
        EmpoweredSlideCtrl = Instantiate(Properties.EmpoweredSlideCtrlPrefab, transform);
        EmpoweredAttackEffectCtrl = Instantiate(Properties.EmpowerAttackCtrlPrefab, transform);
        LightningEffectCtrl = Instantiate(Properties.LightningEffectCtrlPrefab, transform);
        EnrageVisualCtrl = Instantiate(Properties.EnrageVisualEffectCtrlPrefab, transform);
        VulnerabilityVisualCtrl = Instantiate(Properties.VulnerabilityVisualEffectCtrlPrefab, transform);

        Singleton<PlayingUiController>.Instance.PlayerUiCanvas.SpawnPlayerHealthbar(HealthCtrl);

        MessageController.SendMessage("PlayerSpawned");
    }

    /// <summary>
    /// All conditions must hold: game state allows control, movement not disabled, not plunging,
    /// the post-hit input cooldown expired, and the state is Idle.
    /// </summary>
    public bool CanMove()
    {
        return (Singleton<MasterGameStateController>.Instance.CanControlPlayer() &&
               !MovementDisabled &&
               !IsPlunging() &&
               _TakenDamageInputCooldownTime <= 0 &&
               _StateCtrl.State == PlayerStates.Idle);
    }

    /// <summary>
    /// Recomputes the health maximum and heals by the whole perk modifier whenever it is positive;
    /// for example StartingMaxHealth 3 and modifier 2 give a maximum of 5 and a heal of 2.
    /// </summary>
    public void UpdateMaxHealthPool()
    {
        if (HealthCtrl != null)
        {
            HealthCtrl.HealthPoints.max = StartingMaxHealth + Singleton<PerkStore>.Instance.MaxHealthModifier;
            if (Singleton<PerkStore>.Instance.MaxHealthModifier > 0)
            {
                HealthCtrl.HealDamage(Singleton<PerkStore>.Instance.MaxHealthModifier, this, false);
            }
        }
    }

    /// <summary>
    /// Publishes the new space to the blackboard, notifies perks and refreshes the lane tiles used
    /// elsewhere.
    /// </summary>
    protected override void OnEnterTile(IOccupiable space)
    {
        base.OnEnterTile(space);
        WorldBlackBoard.PlayerSpace.Value = space;
        WorldBlackBoard.PlayerTile.Value = (TileBase)space;

        if (space is TileBase)
        {
            var tile = (TileBase)space;
            Singleton<PerkStore>.Instance.OnPlayerEnterTile(tile);

            // Only plain normal tiles with no status are remembered as safe return points for
            // GetDropInTile.
            if (tile is NormalTile)
            {
                if (!tile.HasTileStatus())
                {
                    LastNormalTile = tile;
                }
            }
        }

        UpdatePlayerPossibleTraceTiles();
    }

    #endregion
    #region Damage

    /// <summary>
    /// Plunging players and god mode take no damage.
    /// </summary>
    protected override bool CanBeHurt()
    {
        return _StateCtrl.State != PlayerStates.Plunging && !Singleton<GameInfo>.Instance.GameStatsData.PlayerGodMode;
    }
    /// <summary>
    /// Damage pipeline: avoidance zeroes the amount, otherwise modifiers apply; AboutToTakeDamage
    /// runs even for zero, then zero returns early. Statuses react to the attacking actor, one-hit
    /// survival caps the amount, health is reduced, and effects, perks and stats follow in that
    /// order.
    /// </summary>
    public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
    {
        if (!CanBeAttacked || IsDieing())
        {
            yield break;
        }

        if (ShouldAvoidDamage(direction, damageType))
        {
            amount = 0;
        }
        else
        {

            // Example: amount 2, vulnerability 1, reduction 0, percent 1.5 gives (2+1)*1.5 = 4.5,
            // truncated to 4; a result below 1 is raised to 1, so any damage not avoided is at
            // least 1.
            amount = (int)Mathf.Max(1,(amount + (VulnerabilityDamageModifier - DamageReduction)) * IncommingDamageModifierPercent);
        }

        AboutToTakeDamage(amount, damageType);

        if (amount == 0)
        {
            yield break;
        }

        if (damageType != DamageType.Poison)
        {
            // Poison damage does not grant the rest-of-turn immunity that other damage types
            // trigger through ShouldAvoidDamage.
            BeenHurtThisTurn = true;
        }

        if (source == null)
        {
            Debug.LogWarning("Attack source is null");
        }
        else
        {
            var actorSource = source.Get<ActorBase>();

            if (actorSource != null)
            {
                // Curse bonus is added only when the source resolves to an ActorBase, after the
                // modifier step, so it skips the minimum-1 clamp.
                if (IsCursed())
                {
                    amount += 99;
                }

                // Each status's OnHitByActor coroutine finishes before the next one starts.
                foreach (var s in Statuses)
                {
                    yield return s.OnHitByActor(actorSource, direction);
                }
            }
            
        }

        if (HealthCtrl != null)
        {
            // Example: 3 hit points remaining and 5 incoming gives 2, leaving 1; with 0 remaining,
            // the amount becomes 0.
            if (ShouldSurviveWithOneHit && amount >= HealthCtrl.TotalRemainingHitPoints)
            {
                amount = Mathf.Max(0, HealthCtrl.TotalRemainingHitPoints - 1);
            }
            HealthCtrl.TakeDamage(amount, source);
        }

        yield return PlayOnTakeDamageEffects(amount, direction, damageType, source);
        Singleton<PerkStore>.Instance.OnPlayerTakenDamage(source, amount);
        OnTakenDamage(amount, direction, damageType);
        UpdateDamageTakenStatTracking(amount, damageType, source);
    }

    /// <summary>
    /// Once hurt this turn, every later hit counts as avoided until Idle_Enter clears the flag.
    /// </summary>
    public override bool ShouldAvoidDamage(Direction direction, DamageType damageType)
    {
        var avoidDamage = base.ShouldAvoidDamage(direction, damageType);

        if (BeenHurtThisTurn)
        {
            avoidDamage = true;
        }

        return avoidDamage;
    }

    public override void AboutToTakeDamage(int amount, DamageType damageType)
    {
        base.AboutToTakeDamage(amount, damageType);
        Singleton<PerkStore>.Instance.OnPlayerAboutToBeDamaged(this, amount);
    }

    protected override void UpdateDamageTakenStatTracking(int amount, DamageType damageType, object source)
    {
        Singleton<SessionController>.Instance.CurrentSession.AddStat(new PlayerTookDamageSessionStat
        {
            Amount = amount,
            DamageType = damageType,
            Source = source != null ? source.ToString() : "(null)",
        });
    }

    /// <summary>
    /// Starts the input cooldown CanMove checks, so the player cannot move right after a hit.
    /// </summary>
    protected override void OnTakenDamage(int amount, Direction direction, DamageType type)
    {
        base.OnTakenDamage(amount, direction, type);
        MessageController.SendMessage("PlayerTookDamage");
        _TakenDamageInputCooldownTime = Properties.OnTakenDamageInputCooldown;
    }

    /// <summary>
    /// Poison skips the slowdown, zoom and hit spark and only plays the delay, screen effect and
    /// shockwave.
    /// </summary>
    protected override IEnumerator PlayOnTakeDamageEffects(int amount, Direction direction, DamageType damageType, object source)
    {
        if (amount > 0)
        {
            switch (damageType)
            {
                case DamageType.Poison:
                    yield return new WaitTimeScaleIndependent(Properties.OnTakeHitDelay);
                    Properties.OnTakingDamageScreenEffectData.Play();
                    Properties.OnTakingDamageShockWaveData.Play(OccupiedSpaces);
                    yield return base.PlayOnTakeDamageEffects(amount, direction, damageType, source);
                    break;
                default:
                    Properties.PlayerHitSlowdown.Play();
                    Properties.PlayerHitZoom.Play();
                    yield return new WaitTimeScaleIndependent(Properties.OnTakeHitDelay);
                    Properties.OnTakingDamageScreenEffectData.Play();
                    Properties.OnTakingDamageShockWaveData.Play(OccupiedSpaces);
                    Singleton<EffectFactory>.Instance.GetHitEffect.Spawn(transform.position).SetColor(AvatarData.PrimaryColor);
                    yield return base.PlayOnTakeDamageEffects(amount, direction, damageType, source);
                    break;
            }

        }
    }

    protected override void PlayOnHitSound()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.PlayerHitByPhysical);
    }

    public override bool ShouldIgnoreTrapEffect(Trap trap)
    {
        return Singleton<PerkStore>.Instance.IgnoreTrapEffects;
    }

    /// <summary>
    /// Entering Dieing runs Dieing_Enter, which decides between reviving and the final death
    /// sequence.
    /// </summary>
    public override void Death(object source)
    {
        base.Death(source);
        _StateCtrl.ChangeState(PlayerStates.Dieing);
    }

    /// <summary>
    /// The player's death visuals are handled by Dieing_Enter instead.
    /// </summary>
    protected override void DeathEffect()
    {
        //do nothing for the player
    }
    #endregion
    #region Attacking

    /// <summary>
    /// Attacks each target in turn, waiting for each one, including its end wait, before the next.
    /// </summary>
    public IEnumerator Attack(List<IAttackable> attackables, bool allowKnockback = true)
    {
        foreach (var attackable in attackables)
        {
            yield return Attack(attackable, allowKnockback);
        }
    }

    /// <summary>
    /// Applies AttackPower to one attackable; the callback collects each distinct actor actually
    /// hit. Knockback runs as a separate child coroutine that is not waited for. Lifesteal, perks,
    /// screen shake and flash happen only if at least one actor was hit.
    /// </summary>
    public IEnumerator Attack(IAttackable attackable, bool allowKnockback = true)
    {
        _PendingAttacks++;
        Singleton<PerkStore>.Instance.OnPlayerAboutToHitActors(attackable.OccupiedActors, AttackPower); 

        var effectedActors = new List<IGridActor>();

        Action<IGridActor> callback = (actor) =>
        {
            if (actor == null)
            {
                return;
            }

            var effect = AvatarData.AttackImpactEffect.Spawn(FacingDirection, actor.ActorPosition);

            if (effect != null)
            {
                effect.SetColor(AvatarData.PrimaryColor);
            }

            effectedActors.AddIfUnique(actor);
        };

        yield return attackable.ApplyDamage(AttackPower, this.gameObject, FacingDirection, callback: callback);

        if (allowKnockback && KnockbackPower > 0 && !ActorStatusFactory.HasActorStatus<StoneSkinPotionStatus>(this))
        {
            GameInfo.StartChildCoroutine(attackable.ApplyKnockback(KnockbackPower, FacingDirection, KnockbackType.Slide, .1f));
        }

        if (effectedActors.Any())
        {
            if (HealthRecoveredPerHit > 0)
            {
                HealthCtrl.HealDamage(HealthRecoveredPerHit, this.gameObject, true);
            }

            AttackedEnemyThisTurn = true;
            Singleton<PerkStore>.Instance.OnPlayerHitActors(effectedActors, AttackPower);
            CameraShake.Play(Properties.SlideAttackHitScreenShakeDuration, Properties.SlideAttackHitScreenShakeStrength);
            EffectsController.PlayScreenFlash(FlashType.Background, Properties.SlideAttackHitScreenFlashColor, Properties.SlideAttackHitScreenFlashDuration);
        }

        Singleton<PerkStore>.Instance.OnPlayerDoneAttacking();

        // Decrement comes after this wait, so callers waiting on _PendingAttacks also wait out
        // EndAttackWaitTime.
        yield return new WaitTimeScaleIndependent(Properties.EndAttackWaitTime);
        _PendingAttacks--;
    }

    #endregion

    #region States
    /// <summary>
    /// Names must match the State_Enter/_Update/_Exit method prefixes in this class for the state
    /// machine to bind them.
    /// </summary>
    public enum PlayerStates
    {
        Idle,

        SlowMove,
        StartingSlide,
        Sliding,
        SlideAttack,
        PowerfulCharge,
        IncorporealSlide,
        TeleportSlide ,
        ReactiveTeleport,
        ThrowSpear,
        SkippingTurn,

        FloorTeleporting,
        BonkToFloor,
        Plunging,
        ReversePlunge,
        StartingLongPlunge,
        LongPlunge,
        EndingLongPlunge,
        EndingPlunge,

        Dieing,
        WaitingOnEnemies,
        EndingTurn,

        FallingOffWorld,
        Teleporting,
        Reviving,

        Incapacitated,
    }


    #endregion

    #region State Helper Methods

    /// <summary>
    /// SlideAttack counts as sliding, so ResumeMovement rebuilds a slide path in either state.
    /// </summary>
    public bool IsSlideing()
    {
        return _StateCtrl.State == PlayerStates.Sliding || _StateCtrl.State == PlayerStates.SlideAttack;
    }

    public bool IsCharging()
    {
        return _StateCtrl.State == PlayerStates.PowerfulCharge;
    }

    public bool IsInImportantTiles(TileBase tile)
    {
        return _ImportantTiles.Contains(tile);
    }

    /// <summary>
    /// Stores the destination, then Plunging_Enter plays the whole drop; the first plunge fades in
    /// instead of fading out of the old floor.
    /// </summary>
    public void PlungeToNewFloor(FloorInfo newFloor, TileBase newTile, float duration, bool firstPlunge = false, bool skipFade = false)
    {
        _PreviousFloor = _newFloor;
        _newFloor = newFloor;
        _newFloorStartingTile = newTile;
        _FloorTransistionDuration = duration;
        _FirstPlunge = firstPlunge;
        
        _StateCtrl.ChangeState(PlayerStates.Plunging);
    }

    /// <summary>
    /// Has no body; calling it changes nothing.
    /// </summary>
    public void PlungeToCharacterSelection(float duration)
    {
    }

    /// <summary>
    /// Stored values drive ReversePlunge_Enter, which rises and then hands over to LongPlunge.
    /// </summary>
    public void StartReversePlunge(float plungeHeight, float upDuration)
    {
        _ReversePlunge_Height = plungeHeight;
        _ReversePlunge_Up_Duration = upDuration;
        _StateCtrl.ChangeState(PlayerStates.ReversePlunge);
    }

    /// <summary>
    /// Records the destination floor and enters FloorTeleporting; no starting tile is set here.
    /// </summary>
    public void TeleportToFloor(FloorInfo newFloor)
    {
        _PreviousFloor = _newFloor;
        _newFloor = newFloor;
        _StateCtrl.ChangeState(PlayerStates.FloorTeleporting);
    }

    /// <summary>
    /// Stores every bonk parameter before the state change because BonkToFloor_Enter reads them
    /// once it starts; the facing is forced to its south-facing equivalent.
    /// </summary>
    public void BonkToFloor(FloorInfo newFloor, TileBase newTile, Vector3 bonkTargetPosition, Direction facingDirection, float bonkHeight, float preBonkDuration, float postBonkHoldDuration, Ease preBonkEase, Ease postBonkEase, Action startPlungeCallback, Func<IEnumerator> callback)
    {
        _PreviousFloor = _newFloor;
        _newFloor = newFloor;
        _newFloorStartingTile = newTile;
        _BonkPosition = bonkTargetPosition;
        _BonkHeight = bonkHeight;
        _PreBonkDuration = preBonkDuration;
        _PostBonkDuration = postBonkHoldDuration;
        _PreBonkEase = preBonkEase;
        _PostBonkEase = postBonkEase;
        _StartPlungeCallback = startPlungeCallback;
        _Callback = callback;
        FacingDirection = facingDirection.SouthFacing();
        _StateCtrl.ChangeState(PlayerStates.BonkToFloor);
    }

    public bool IsFloorTeleporting()
    {
        return _StateCtrl.State == PlayerStates.FloorTeleporting;
    }

    /// <summary>
    /// First half of a long plunge: the player falls and then hovers in LongPlunge until
    /// EndLongPlunge supplies the destination.
    /// </summary>
    public void StartLongPlunge(float fallDistance, float duration)
    {
        _LongPlungeDistance = fallDistance;
        _PreviousFloor = _newFloor;
        _FloorTransistionDuration = duration;
        _StateCtrl.ChangeState(PlayerStates.StartingLongPlunge);
    }

    /// <summary>
    /// Second half of a long plunge; EndingLongPlunge_Enter moves to the given tile and then lands
    /// through EndingPlunge.
    /// </summary>
    public void EndLongPlunge(FloorInfo newFloor, TileBase newTile, float duration)
    {
        _newFloor = newFloor;
        _newFloorStartingTile = newTile;
        _FloorTransistionDuration = duration;
        _StateCtrl.ChangeState(PlayerStates.EndingLongPlunge);
    }

    /// <summary>
    /// BonkToFloor and FloorTeleporting are not in this list; CanMove still blocks them through its
    /// Idle check.
    /// </summary>
    public bool IsPlunging()
    {
        return
            _StateCtrl.State == PlayerStates.Plunging ||
            _StateCtrl.State == PlayerStates.StartingLongPlunge ||
            _StateCtrl.State == PlayerStates.LongPlunge ||
            _StateCtrl.State == PlayerStates.EndingLongPlunge ||
            _StateCtrl.State == PlayerStates.EndingPlunge || 
            _StateCtrl.State == PlayerStates.ReversePlunge;
    }

    public bool IsIdle()
    {
        return _StateCtrl.State == PlayerStates.Idle;
    }

    public bool IsInLongPlunge()
    {
        return _StateCtrl.State == PlayerStates.LongPlunge;
    }

    /// <summary>
    /// IsOrWillBeState also matches a queued transition, so a player about to die counts as dying.
    /// Reviving counts too, so damage is ignored during revival. A missing state machine, or a null
    /// reference thrown while querying it, also reports dying.
    /// </summary>
    public override bool IsDieing()
    {
        try
        {
            return _StateCtrl == null || _StateCtrl.IsOrWillBeState(PlayerStates.Dieing) || _StateCtrl.IsOrWillBeState(PlayerStates.Reviving);
        }
        catch (NullReferenceException)
        {
            return true;
        }
    }


    /// <summary>
    /// Acts on the first TrailRenderer found in the children and also fixes its sorting order to 1.
    /// </summary>
    private void SetTrailEnabled(bool value)
    {
        var trail = GetComponentInChildren<TrailRenderer>();

        if (trail != null)
        {
            trail.sortingOrder = 1;
            trail.enabled = value;
        }

    }

    /// <summary>
    /// Stops any slide tween, unhooks swipe input and removes the health bar, each guarded against
    /// the singletons already being gone.
    /// </summary>
    private void OnDestroy()
    {
        AbortSlide();
        if (Singleton<SwipeInput>.Instance != null)
        {
            Singleton<SwipeInput>.Instance.OnSwipeInput -= Instance_OnSwipeInput;
        }

        if (Singleton<PlayingUiController>.Instance != null)
        {
            Singleton<PlayingUiController>.Instance.PlayerUiCanvas.DespawnPlayerHealthbar();
        }
    }

    /// <summary>
    /// Hides trail and shadow while airborne, then notifies listeners.
    /// </summary>
    private void StartingPlunge()
    {
        SetTrailEnabled(false);

        if (Shadow != null)
        {
            Shadow.SetActive(false);
        }

        if (OnStartingPlunge != null)
        {
            OnStartingPlunge();
        }
    }

    /// <summary>
    /// Restores the shadow hidden by StartingPlunge and notifies listeners of the landing.
    /// </summary>
    private void Endinglunge()
    {
        if (Shadow != null)
        {
            Shadow.SetActive(true);
        }

        if (OnEndingPlunge != null)
        {
            OnEndingPlunge();
        }
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Traces up to 100 tiles along each diagonal; Distinct removes tiles reported more than once.
    /// The list is reset first, so with no current tile it stays empty.
    /// </summary>
    private void UpdatePlayerPossibleTraceTiles()
    {
        PlayerLaneTiles = new List<TileBase>();

        if (_CurrentTile == null)
        {
            return;
        }

        var lanes = new List<TileBase>();
        lanes.Add(_CurrentTile);

        lanes.AddRange(_CurrentTile.Trace(Direction.NorthEast, true, 100, true).HitSpaces);
        lanes.AddRange(_CurrentTile.Trace(Direction.NorthWest, true, 100, true).HitSpaces);
        lanes.AddRange(_CurrentTile.Trace(Direction.SouthEast, true, 100, true).HitSpaces);
        lanes.AddRange(_CurrentTile.Trace(Direction.SouthWest, true, 100, true).HitSpaces);

        PlayerLaneTiles = lanes.Distinct().ToList();
    }

    /// <summary>
    /// Timers use unscaled time so the hit slowdown does not stretch them; the &gt;= 0 checks let
    /// them end slightly below zero.
    /// </summary>
    protected void Update()
    {
        if (_MoveCooldownTime >= 0)
        {
            _MoveCooldownTime -= Time.unscaledDeltaTime;
        }

        if (_TakenDamageInputCooldownTime > 0)
        {
            _TakenDamageInputCooldownTime -= Time.unscaledDeltaTime;
        }

        if (_SequentialMoveCooldownTime >= 0)
        {
            _SequentialMoveCooldownTime -= Time.unscaledDeltaTime;
        }

        UpdateOverheadIndicators();
    }

    /// <summary>
    /// Perks are told about the tile before the base class leaves it.
    /// </summary>
    protected override void OnLeaveTile(IOccupiable space)
    {
        if (space is TileBase)
        {
            var tile = (TileBase)space;
            Singleton<PerkStore>.Instance.OnPlayerLeaveTile(tile);
        }

        UpdateOverheadIndicators();
        base.OnLeaveTile(space);
    }

    /// <summary>
    /// Only the four diagonals have dash effects; other directions spawn nothing.
    /// </summary>
    private void SpawnSlideEffect(Direction direction, Vector3 spawnPos)
    {
        switch (direction)
        {
            case Direction.NorthEast:
                Singleton<EffectFactory>.Instance.Dash_NorthEast.Spawn(spawnPos);
                break;
            case Direction.NorthWest:
                Singleton<EffectFactory>.Instance.Dash_NorthWest.Spawn(spawnPos);
                break;
            case Direction.SouthEast:
                Singleton<EffectFactory>.Instance.Dash_SouthEast.Spawn(spawnPos);
                break;
            case Direction.SouthWest:
                Singleton<EffectFactory>.Instance.Dash_SouthWest.Spawn(spawnPos);
                break;
        }
    }

    /// <summary>
    /// Trail is tinted with the avatar color and attached so it follows the player.
    /// </summary>
    private void SpawnDashTrail(Direction direction, Vector3 spawnPos)
    {
        var trail = AvatarData.DashTrail.Spawn(direction, spawnPos);
        trail.SetColor(AvatarData.PrimaryColor);
        trail.AttachTo(this.gameObject);
    }

    /// <summary>
    /// Danger means the current tile is targeted by normal damage or would be hit by a gaze for the
    /// current facing; a marker is spawned only when none exists yet.
    /// </summary>
    private void UpdateOverheadIndicators()
    {
        var isPlayerDangered = _CurrentTile.IsTargetedBy(DamageType.Normal);

        if (!isPlayerDangered)
        {
            isPlayerDangered = _CurrentTile.WillBeHarmedByGaze(FacingDirection);
        }

        if (isPlayerDangered && DangerIndicator == null)
        {
            SpawnDangerIndicator();
        }
        else if (!isPlayerDangered)
        {
            DangerIndicator.Fizzle();
        }
    }

    private void SpawnDangerIndicator()
    {
        DangerIndicator = Singleton<EffectFactory>.Instance.DangerIndicator.Spawn(transform.position);
    }

    /// <summary>
    /// Trail is off during the teleport so no streak is drawn between the two positions.
    /// </summary>
    public override IEnumerator TeleportMove(Vector3 to, PortalController.TeleportTransitionStyle style = PortalController.TeleportTransitionStyle.normal)
    {
        SetTrailEnabled(false);
        yield return base.TeleportMove(to, style);
        SetTrailEnabled(true);
    }

    /// <summary>
    /// Picks the longest open lane that does not point at the fear source. Example: lengths NE 3,
    /// NW 5, SE 2, SW 1 with the source to the NW gives NE. Returns None without fear, with a
    /// non-GameObject source, or once that object is destroyed.
    /// </summary>
    private Direction GetFearedDirection()
    {
        if (ActorStatusFactory.TryToGetActorStatus<FearActorStatus>(this, out FearActorStatus fearDebuff) && fearDebuff.Source is GameObject)
        {
            GameObject fearSource = (GameObject)fearDebuff.Source;
            if (fearSource == null)
            {
                return Direction.None;
            }

            ActorBase enemyController = fearSource.GetComponent<ActorBase>();
            Direction directionTowardsFearSource = _CurrentTile.GetDirectionTowards(enemyController.DominateSpace);

            return _CurrentTile.GetDirectionLengths()
                .Where(d => d.Key != directionTowardsFearSource)
                .ToDictionary(pair => pair.Key, pair => pair.Value)
                .Aggregate((l, r) => l.Value > r.Value ? l : r).Key;
        }

        return Direction.None;
    }

    /// <summary>
    /// Strength is the base value scaled by a curve evaluated at the tiles slid so far, so longer
    /// slides punch harder when the curve rises.
    /// </summary>
    private void SlidePunchTile(TileBase tile, Direction direction)
    {
        var punchStrength = Properties.TilePunchStrength * Properties.TilePunchScaleWithSlideDistance.Evaluate((float)_DistanceSlid);
        tile.Punch(direction.DirectionVector() + Properties.TilePunchOffet, punchStrength, Properties.TilePunchDuration, Properties.TilePunchVibro, Properties.TilePunchElasticty, Properties.TilePunchEase);
    }

    /// <summary>
    /// Punches the camera opposite to FacingDirection, scaled by slide distance like the tile
    /// punch.
    /// </summary>
    private void CameraPunch(Direction direction)
    {
        var punchStrength = Properties.SlideCameraPunchStrength * Properties.SlideCameraPunchScaleWithSlideDistance.Evaluate((float)_DistanceSlid);
        Singleton<CameraShake>.Instance.Punch(FacingDirection.Back().DirectionVector(), punchStrength, Properties.SlideCameraPunchDuration, Properties.SlideCameraPunchVibro, Properties.SlideCameraPunchElasticty, Properties.SlideCameraPunchEase);
    }

    /// <summary>
    /// Strength multiplies only the offset, and the slide direction vector is added unscaled; on
    /// completion the transform snaps back to resetPosition so the punch leaves no offset.
    /// </summary>
    private void StoppingSlideActorPunch(Direction direction, Vector3 resetPosition)
    {
        KillActorTweens();

        var punchStrength = Properties.StoppingSlideActorPunchStrength * Properties.StoppingSlideActorPunchScaleWithSlideDistance.Evaluate((float)_DistanceSlid);
        _ActorTween = transform.DOPunchPosition(direction.DirectionVector() + Properties.StoppingSlideActorPunchOffet * punchStrength, Properties.StoppingSlideActorPunchDuration, Properties.StoppingSlideActorPunchVibro, Properties.StoppingSlideActorPunchElasticty).SetEase(Properties.StoppingSlideActorPunchEase).OnComplete(() =>
        {
            transform.position = resetPosition;
        });
    }

    private void KillActorTweens()
    {
        if (_ActorTween != null)
        {
            _ActorTween.Kill();
        }
    }

    /// <summary>
    /// Only raises the pause flag; the tween itself is not stopped here.
    /// </summary>
    public override void StopMovement()
    {
        _SlidePaused = true;
    }

    /// <summary>
    /// This override has no yield, so the abort and animation reset run as soon as it is called,
    /// before the base coroutine is enumerated. The slide is aborted without a halt punch and
    /// without snapping to the old tile.
    /// </summary>
    public override IEnumerator TeleportMove(TileBase to, Direction direction, bool faceDirection, bool force = false, bool resumeMovement = true, PortalController.TeleportTransitionStyle style = PortalController.TeleportTransitionStyle.normal)
    {
        AbortSlide(true,false);
        KillActorTweens();
        Animator.SetBool("dashing", false);
        return base.TeleportMove(to, direction, faceDirection, force, resumeMovement,style);
    }

    /// <summary>
    /// Rebuilds the path from the current tile for sliding and charging states; in any other state
    /// it only clears the pause flag.
    /// </summary>
    public override void ResumeMovement()
    {
        _SlidePaused = false;
        if (IsDieing())
        {
            return;
        }


        if (IsSlideing())
        {
            Animator.SetBool("dashing",true);
            SpawnDashTrail(FacingDirection, DominateSpace.StandPosition);
            _SlideTween = ReCalculateSlide(FacingDirection);
        }
        else if (IsCharging())
        {
            Animator.SetBool("dashing",true);
            SpawnDashTrail(FacingDirection, DominateSpace.StandPosition);
            _SlideTween = ReCalculatePowerfulCharge(FacingDirection);
        }
    }

    /// <summary>
    /// Forces Idle, which subscribes input again and resets the turn's hurt flag.
    /// </summary>
    public void RegainControl()
    {
        _StateCtrl.ChangeState(PlayerStates.Idle);
    }

    /// <summary>
    /// Slide-end attack on the spaces within Range ahead. With whirlwind, its own attack runs after
    /// the delay. Otherwise one coroutine is started per occupied attackable so all hits land
    /// together, and the method waits until every attack has finished.
    /// </summary>
    IEnumerator Attack()
    {
        
        var attackTrace = _CurrentTile.QuickTrace(FacingDirection, false, Range);

        Singleton<PerkStore>.Instance.OnPlayerSlideAttack(_DistanceSlid, attackTrace);

        if (ActorStatusFactory.TryToGetActorStatus<WhirlWindAttackStatus>(this, out WhirlWindAttackStatus whirlwindAttackStatus))
        {
            yield return new WaitTimeScaleIndependent(Properties.ApplyDamageDelayTime);
            yield return whirlwindAttackStatus.Attack(this);
        }
        else
        {
            AudioHelper.PlaySfx(Sfx.PlayerSwings);
            yield return new WaitTimeScaleIndependent(Properties.ApplyDamageDelayTime);

            EmpoweredAttackEffectCtrl.OnAttack(attackTrace);

            foreach (var attackable in attackTrace.Cast<IAttackable>())
            {
                if (attackable.OccupiedActors.Any())
                {
                    StartCoroutine(Attack(attackable));
                }
            }
        }

        yield return new WaitWhile(() => _PendingAttacks > 0);
    }

    /// <summary>
    /// Skips straight to turn bookkeeping without moving or attacking.
    /// </summary>
    public void ForceEndTurn()
    {
        _StateCtrl.ChangeState(PlayerStates.EndingTurn);
    }

    #endregion

    #region Idle

    /// <summary>
    /// Start of each player decision: turn immunity cleared, health checks enabled, swipe input
    /// subscribed, and the repeat-direction cooldown restarted.
    /// </summary>
    private void Idle_Enter()
    {
        BeenHurtThisTurn = false;
        HealthCtrl.CheckHealthValues = true;
        SetTrailEnabled(true);
        Singleton<SwipeInput>.Instance.OnSwipeInput += Instance_OnSwipeInput;

        _SequentialMoveCooldownTime = Properties.SequentialMoveColldownDuration;
    }

    /// <summary>
    /// Unsubscribes so swipes outside Idle are ignored and the handler is not added twice on the
    /// next Idle_Enter.
    /// </summary>
    private void Idle_Exit()
    {
        HealthCtrl.CheckHealthValues = false;
        Singleton<SwipeInput>.Instance.OnSwipeInput -= Instance_OnSwipeInput;
    }

    /// <summary>
    /// Checks in order: a broken or hidden tile drops the player, fear forces a move, a pending
    /// skip ends the turn, then aim-and-fire and direct input. The fear move is not gated by
    /// CanMove, only by StartMovement's cooldowns.
    /// </summary>
    private void Idle_Update()
    {
        VulnerabilityVisualCtrl.UpdateVulnerablityLevel();

        if (_CurrentTile != null)
        {
            if (_CurrentTile.Broken || _CurrentTile.Hidden)
            {
                FallOffWorld();
                return;
            }
        }

        var fearedDirection = GetFearedDirection();

        if (fearedDirection != Direction.None)
        {
            StartMovement(fearedDirection);
            return;
        }

        if (ShouldSkipTurn)
        {
            _StateCtrl.ChangeState(PlayerStates.SkippingTurn);
            return;
        }

        if (CanMove() && Singleton<InputController>.Instance.MovementStyle == InputController.MovementStyleType.AimAndFire)
        {
            var faceDirection = InputController.GetSlideInputDirection();

            if (faceDirection != Direction.None)
            {
                FacingDirection = faceDirection;

                if (InputController.GetSlideActivate())
                {
                    StartMovement(faceDirection);
                    return;
                }
            }
        }

        var cardinalDirection = InputController.GetSlideInputDirection();

        // While the debug control key is held, direct movement input is ignored.
        if (Singleton<DebugController>.Instance.ControlHeldDown())
        {
            return;
        }

        if (InputController.GetUpLeftMovement())
        {
            cardinalDirection = Direction.NorthWest;
        }
        else if (InputController.GetUpRightMovement())
        {
            cardinalDirection = Direction.NorthEast;
        }
        else if (InputController.GetDownRightMovement())
        {
            cardinalDirection = Direction.SouthEast;
        }
        else if (InputController.GetDownLeftMovement())
        {
            cardinalDirection = Direction.SouthWest;
        }

        if (CanMove() && cardinalDirection != Direction.None)
        {
            StartMovement(cardinalDirection);
        }
    }

    /// <summary>
    /// Gates on the move cooldown and on repeating the previous direction too soon. Confusion or
    /// flip-flop reverses the direction; for example NorthEast becomes SouthWest, and that reversed
    /// value is what PrevMoveDirection stores.
    /// </summary>
    private void StartMovement(Direction direction)
    {
        if (_MoveCooldownTime > 0)
        {
            return;
        }

        if (direction == PrevMoveDirection && _SequentialMoveCooldownTime >= 0)
        {
            return;
        }

        if (ActorStatusFactory.HasActorStatus<ConfusedActorStatus>(this) || ActorStatusFactory.HasActorStatus<FlipFlopPotionStatus>(this))
        {
            direction = direction.Back();
        }

        PrevMoveDirection = direction;
        FacingDirection = direction;
        _StateCtrl.ChangeState(PlayerStates.StartingSlide);
    }

    /// <summary>
    /// Analog input starts a move only outside aim-and-fire mode and when CanMove allows it.
    /// </summary>
    private void Instance_OnAnalogInput(Direction direction)
    {
        if (Singleton<InputController>.Instance.MovementStyle != InputController.MovementStyleType.AimAndFire)
        {
            if (CanMove())
            {
                if (direction != Direction.None)
                {
                    StartMovement(direction);
                }
            }
        }
    }

    /// <summary>
    /// Maps the four diagonal swipes to grid directions; any other swipe leaves None and starts
    /// nothing.
    /// </summary>
    private void Instance_OnSwipeInput(SwipeDirection direction)
    {
        var faceDirection = Direction.None;

        if (direction == SwipeDirection.RightDown)
        {
            faceDirection = Direction.SouthEast;
        }
        else if (direction == SwipeDirection.RightUp)
        {
            faceDirection = Direction.NorthEast;
        }
        else if (direction == SwipeDirection.LeftDown)
        {
            faceDirection = Direction.SouthWest;
        }
        else if (direction == SwipeDirection.LeftUp)
        {
            faceDirection = Direction.NorthWest;
        }

        if (CanMove() && faceDirection != Direction.None)
        {
            StartMovement(faceDirection);
        }
    }

    #endregion

    #region SkippingTurn

    /// <summary>
    /// Flag is cleared first so the following Idle does not skip again.
    /// </summary>
    private IEnumerator SkippingTurn_Enter()
    {
        ShouldSkipTurn = false;
        yield return new WaitTimeScaleIndependent(SkippingTurnDuration);
        _StateCtrl.ChangeState(PlayerStates.EndingTurn);
    }

    #endregion
    #region SlowMove

    /// <summary>
    /// One-tile move used while stone skin slows the player. An attackable cell ahead is attacked
    /// and answered with a punch, an enterable tile ahead is jumped onto with status movement
    /// hooks, and otherwise the player punches in place. Every branch ends in EndingTurn.
    /// </summary>
    IEnumerator SlowMove_Enter()
    {
        var trace = _CurrentTile.Trace(FacingDirection, true, 1, false);
        var attackable = _CurrentTile.Cell.GetCellInlane(FacingDirection, 1);

        if (attackable != null && attackable.CanAttackInto(Direction.None))
        {
            Singleton<PerkStore>.Instance.OnPlayerSlideAttack(_DistanceSlid, new List<IOccupiable>(){ attackable});

            if (ActorStatusFactory.TryToGetActorStatus<WhirlWindAttackStatus>(this, out WhirlWindAttackStatus whirlwindAttackStatus))
            {
                whirlwindAttackStatus.PlayProcEffect();
                var attackables = whirlwindAttackStatus.GetAttackables();

                EmpoweredAttackEffectCtrl.OnAttack(attackables.Cast<IOccupiable>().ToList());
                yield return Attack(attackables);
            }
            else
            {
                EmpoweredAttackEffectCtrl.OnAttack(new List<IOccupiable>() { attackable });
                yield return Attack(attackable);
            }

            yield return transform.DOPunchPosition(FacingDirection.DirectionVector() * 1f, Properties.StoneSkin_MoveDuration, 10, 1).WaitForCompletion();
        }
        else if (trace.HitSpaces.Any())
        {
            var tile = trace.HitSpaces[0];

            if (tile.CanMoveInto(FacingDirection))
            {
                foreach (var status in Statuses)
                {
                    status.OnStartMovement();
                }

                // The player leaves every space before the jump and enters the new tile only after
                // it, so no tile holds the player in mid-air.
                LeaveAll();
                yield return transform.DOJump(tile.StandPosition, Properties.StoneSkin_MoveJumpPower, 1, Properties.StoneSkin_MoveDuration).WaitForCompletion();
                Enter(tile);

                foreach (var status in Statuses)
                {
                    status.OnStoppedMovement();
                }
            }
        }
        else
        {
            StoppingSlideActorPunch(FacingDirection, _CurrentTile.StandPosition);
        }

        _StateCtrl.ChangeState(PlayerStates.EndingTurn);
    }
    #endregion
    #region StartingSlide
    /// <summary>
    /// Negative-potion immunity cancels the stone skin slowdown.
    /// </summary>
    bool ShouldMoveSlow()
    {
        return ActorStatusFactory.HasActorStatus<StoneSkinPotionStatus>(this) && !ShouldIgnoreNegativePotionEffects;
    }

    /// <summary>
    /// Resets per-move data, then picks the movement variant in priority order: reactive blink,
    /// teleport attack, charge, incorporeal, spear, slow move, and normal slide. The normal slide
    /// switches to Sliding inside ReCalculateSlide, or ends at once when no path exists.
    /// </summary>
    void StartingSlide_Enter()
    {
        KillActorTweens();
        _DistanceSlid = 0;
        _WillTravelDistanceWithSlide = false;
        _ImportantTiles = new List<TileBase>();

        if (!OccupiedSpaces.Any())
        {
            _StateCtrl.ChangeState(PlayerStates.EndingTurn);
            return;
        }

        //Reactive blink holds higher priority than the fear debuff.
        if (ActorStatusFactory.HasActorStatus<ReactiveBlinkActorStatus>(this))
        {
            _StateCtrl.ChangeState(PlayerStates.ReactiveTeleport);
        }
        else if (ActorStatusFactory.HasActorStatus<TeleportAttackStatus>(this))
        {
            _StateCtrl.ChangeState(PlayerStates.TeleportSlide);
        }
        else if (ActorStatusFactory.HasActorStatus<AlphaSweatPotionStatus>(this))
        {
            _StateCtrl.ChangeState(PlayerStates.PowerfulCharge);
        }
        else if (Incorporeal)
        {
            _StateCtrl.ChangeState(PlayerStates.IncorporealSlide);
        }
        else if (ActorStatusFactory.HasActorStatus<SpearPotionStatus>(this))
        {
            _StateCtrl.ChangeState(PlayerStates.ThrowSpear);
        }
        else if (ShouldMoveSlow())
        {
            _StateCtrl.ChangeState(PlayerStates.SlowMove);
        }
        else
        {
            _SlideTween = ReCalculateSlide(FacingDirection);
        }

        if (OnStartingSlide != null)
        {
            OnStartingSlide();
        }

        Singleton<PerkStore>.Instance.OnPlayerStartingSlide();
    }

    /// <summary>
    /// Builds the path from the current tile by tracing up to 100 tiles and stopping at the first
    /// tile that cannot be entered, or after a tile that stops the slide or needs recalculation.
    /// Example: A, B, C, D with C stopping the slide gives A, B, C.
    /// </summary>
    private Tween ReCalculateSlide(Direction direction)
    {
        if (_SlideTween != null && _SlideTween.IsActive())
        {
            _SlideTween.Kill();
        }

        _StartingTile = _CurrentTile;
        FacingDirection = direction;
        _SlideTrace = _StartingTile.Trace(FacingDirection, true, 100, false);
        _SlidePath = new Queue<TileBase>();

        for(int i = 0; i < _SlideTrace.HitSpaces.Length; i++)
        {
            var hit = _SlideTrace.HitSpaces[i];

            if (!hit.CanMoveInto(FacingDirection))
            {
                break;
            }

            _ImportantTiles.Add(hit);
            _SlidePath.Enqueue(hit);

            var stop = hit.ShouldStopPlayerSlide(this);

            if (stop)
            {
                break;
            }

            var recalculate = hit.ShouldRecalculateSlide;

            if (recalculate)
            {
                break;
            }
        }

        // No enterable tile ahead: the move ends at once through OnSlideStop, which may still
        // attack what blocks the way.
        if (!_SlidePath.Any())
        {
            OnSlideStop(false, true);
            return null;
        }

        _WillTravelDistanceWithSlide = true;

        // Mid-slide recalculations are already in Sliding, so Sliding_Enter and its start effects
        // do not run again.
        if (_StateCtrl.State != PlayerStates.Sliding)
        {
            _StateCtrl.ChangeState(PlayerStates.Sliding);
        }

        // Example: 4 tiles with time scale 8 gives 0.5; the curve value at 0.5 becomes the DOPath
        // duration.
        var tweenTime = _SlidePath.Count / (float)SlideTimeScale;
        var speedPercent = SlideCurve.Evaluate(tweenTime);

        return transform.DOPath(_SlidePath.Select(t => t.StandPosition).ToArray(), speedPercent).OnWaypointChange(NextTileReached).OnComplete(() =>
        {
            OnSlideStop(false, true);
        });
    }

    /// <summary>
    /// Start effects play only when a path was found; the starting tile is punched backwards and
    /// the dash animation begins.
    /// </summary>
    private void OnStartSlide()
    {
        if (_WillTravelDistanceWithSlide)
         {
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.PlayerSlide);
            _StartingTile = _CurrentTile;
            SpawnDashTrail(FacingDirection, _StartingTile.StandPosition);

            SlidePunchTile(_CurrentTile, FacingDirection.Back());
            Animator.SetBool("dashing",true);
        }
    }

    /// <summary>
    /// Nulling the path makes later waypoint callbacks return early. The player can optionally snap
    /// to the current tile and play the stopping punch.
    /// </summary>
    public void AbortSlide(bool skipHaltAnimation = false, bool setPositionToCurrentTile = true)
    {
        _SlidePath = null;
        _SlideTween.Kill();

        if (_CurrentTile != null)
        {
            if (setPositionToCurrentTile)
            {
                SetStandingPosition(_CurrentTile);
            }

            if (!skipHaltAnimation)
            {
                StoppingSlideActorPunch(FacingDirection, _CurrentTile.StandPosition);
            }
        }
    }

    #endregion

    #region Sliding

    private void Sliding_Enter()
    {
        OnStartSlide();
    }

    /// <summary>
    /// Uses the queue head, not the waypoint index, to decide the tile reached. Occupancy moves
    /// there, and a stop or recalculation is handled. It then looks one tile ahead and ends the
    /// slide early if that tile is blocked, or enters a stopping transition tile right away.
    /// </summary>
    private void NextTileReached(int index)
    {
        if (_SlidePath == null || !_SlidePath.Any())
        {
            return;
        }

        var tile = _SlidePath.Peek();

        if (tile != _CurrentTile && tile.CanMoveInto(FacingDirection))
        { 
            if (_CurrentTile != null)
            {
                Leave(_CurrentTile);
            }

            SlidePunchTile(tile, FacingDirection.Back());
            Enter(tile);
            _DistanceSlid++;
            _SlidePath.Dequeue();

            var stop = tile.ShouldStopPlayerSlide(this);

            if (stop)
            { 
                // Transition tiles end the slide without snapping, keeping the player at the
                // previous space's stand position.
                if (tile is TransitionTile)
                {
                    _SnapToTile = false; // SnaptoTile causes issues with the medines end.
                    SetStandingPosition(LastSpace);
                    OnSlideStop(true, false);
                    return;
                }

                OnSlideStop(false, true);
                return;
            }

            var recalculate = tile.ShouldRecalculateSlide;

            if (recalculate)
            {
                _SlideTween = ReCalculateSlide(FacingDirection);
            }
        }

        // Reached tiles are no longer reported by IsInImportantTiles.
        _ImportantTiles.SafeRemove(tile);
        var next = _CurrentTile.GetTileInLane(FacingDirection, 1);

        if (next == null || !next.CanMoveInto(FacingDirection))
        {
            OnSlideStop(false, true);
            return;
        }

        var nextStop = next.ShouldStopPlayerSlide(this);

        if (nextStop && next is TransitionTile)
        {
            Enter(next);
            _SnapToTile = false; // SnaptoTile causes issues with the medines end.
            OnSlideStop(true, false);
        }
    }

    /// <summary>
    /// Ends any slide-type move: starts the move cooldown, stops the dash animation, aborts the
    /// tween and punches the camera. It then returns early while teleporting or on a tile that
    /// halts the turn, and otherwise chooses SlideAttack or EndingTurn.
    /// </summary>
    private void OnSlideStop(bool skipHaltAnimation = false, bool setPositionToCurrentTile = true)
    {
        Singleton<PerkStore>.Instance.OnPlayerCompletedSlide();
        _MoveCooldownTime = Properties.MoveCooldownDuration;
        Animator.SetBool("dashing",false);

        // A SlideAttack already queued as the next state gets the attack-ending animation instead
        // of the plain one.
        if (_StateCtrl.NextState == PlayerStates.SlideAttack)
        {
            Animator.SetTrigger("End Dash Attack");
        }
        else
        {
            Animator.SetTrigger("End Dash");
        }

        AbortSlide(skipHaltAnimation, setPositionToCurrentTile);
        CameraPunch(FacingDirection);

        if (_CurrentTile == null || IsTeleporting)
        {
            return;
        }

        if (_CurrentTile.ShouldHaultTurn)
        {
            //Do not continue, other tile effect will set next state.
            return;
        }

        if (_DistanceSlid == 0)
        {
            Animator.SetTrigger("Zero Movement");
        }

        UpdateStatusOnMovementStopped();

        // Whirlwind attacks whenever it reports targets, regardless of what is ahead.
        if (ActorStatusFactory.TryToGetActorStatus<WhirlWindAttackStatus>(this, out WhirlWindAttackStatus whirlwindAttackStatus) && whirlwindAttackStatus.GetAttackables().Any())
        {
            _StateCtrl.ChangeState(PlayerStates.SlideAttack);
            return;
        }

        //Normal attack
        var behind = _CurrentTile.GetTileInLane(FacingDirection);

        // With no tile ahead, a cell in that lane that can be attacked still triggers the slide
        // attack.
        if (behind == null)
        {
            var cell = _CurrentTile.Cell.GetCellInlane(FacingDirection, 1);
            if (cell != null && cell.CanAttackInto(FacingDirection))
            {
                _StateCtrl.ChangeState(PlayerStates.SlideAttack);
                return;
            }
            _StateCtrl.ChangeState(PlayerStates.EndingTurn);
            return;
        }

        if (behind != null)
        {
            if (behind.CanAttackInto(FacingDirection))
            {
                _StateCtrl.ChangeState(PlayerStates.SlideAttack);
                return;
            }

            _StateCtrl.ChangeState(PlayerStates.EndingTurn);
            return;
        }

        _StateCtrl.ChangeState(PlayerStates.EndingTurn);
    }


    private void UpdateStatusOnMovementStopped()
    {
        foreach (var status in Statuses)
        {
            status.OnStoppedMovement();
        }
    }

    /// <summary>
    /// After the attack, the player waits EndAttackDangerTime if the tile is telegraphed by any
    /// actor that is not dying, then ends the turn.
    /// </summary>
    IEnumerator SlideAttack_Enter()
    {
        Animator.SetBool("HasTarget", true);
        yield return Attack();

        var telegraphs = new List<IGridActor>();
        if (DominateSpace != null && DominateSpace is TileBase && ((TileBase)DominateSpace).IsTelegraphed(out telegraphs))
        {
            if (!telegraphs.All(a => a.IsDieing()))
            {
                yield return new WaitTimeScaleIndependent(Properties.EndAttackDangerTime);
            }
        }

        _StateCtrl.ChangeState(PlayerStates.EndingTurn);
    }

    /// <summary>
    /// Clears the flag set on entry so the animator leaves the targeted pose.
    /// </summary>
    private void SlideAttack_Exit()
    {
        Animator.SetBool("HasTarget", false);
    }

    /// <summary>
    /// Starts the charge tween, then waits frame by frame until the waypoint handler marks
    /// completion, and finishes through OnSlideStop like a normal slide.
    /// </summary>
    IEnumerator PowerfulCharge_Enter()
    {
        _CompletedCharge = false;
        _SlideTween = ReCalculatePowerfulCharge(FacingDirection);

        OnStartSlide();

        if (_SlidePath != null || _SlidePath.Any())
        {
            var waitTime = new WaitForEndOfFrame();
            while (!_CompletedCharge)
            {
                yield return waitTime;
            }
        }

        OnSlideStop(false, true);
    }

    /// <summary>
    /// Charge path built from the dominant space, stopping at the first tile that cannot be entered
    /// with the extra CanMoveInto arguments. Unlike the normal slide, it uses the base time scale
    /// and curve, so fear and speed potions do not change its timing.
    /// </summary>
    Tween ReCalculatePowerfulCharge(Direction direction)
    {
        if (_SlideTween != null)
        {
            _SlideTween.Kill();
        }

        _StartingTile = (TileBase)DominateSpace;
        FacingDirection = direction;
        var trace = _StartingTile.Trace(FacingDirection);
        _SlidePath = new Queue<TileBase>();

        for (int i = 0; i < trace.HitSpaces.Length; i++)
        {
            var hit = trace.HitSpaces[i];

            if (!hit.CanMoveInto(direction, false, true))
            {
                break;
            }

            _SlidePath.Enqueue(hit);
        }

        if (!_SlidePath.Any())
        {
            _CompletedCharge = true;
            return null;
        }

        _WillTravelDistanceWithSlide = true;
        var tweenTime = _SlidePath.Count / (float)Properties.TileTimeScale;
        var speedPercent = Properties.SlideSpeedCurve.Evaluate(tweenTime);

        return transform.DOPath(_SlidePath.Select(t => t.StandPosition).ToArray(), speedPercent).OnWaypointChange(NextTileCharged);
    }

    /// <summary>
    /// Index 0 maps to the starting tile and later indices dequeue the path. An impassable actor
    /// ends the charge before the player leaves its tile. Other occupants are attacked and knocked
    /// back, and the charge completes when the queue empties unless a teleport is in progress.
    /// </summary>
    private void NextTileCharged(int index)
    {
        var lastTile = (TileBase)DominateSpace;
        var tile = index == 0 ? _StartingTile : _SlidePath.Dequeue();

        if (tile != lastTile)
        {
            if (tile.OccupiedActors.Any(a => a.Impassable))
            {
                _CompletedCharge = true;
                return;
            }

            if (lastTile != null)
            {
                Leave(lastTile);
            }

            if (tile.OccupiedActors.Any())
            {
                var actors = tile.OccupiedActors.ToArray();

                foreach (ActorBase actor in actors)
                {
                    // Iteration stops at the player itself, so actors listed after it on the tile
                    // are not knocked back.
                    if (actor == (ActorBase)this)
                    {
                        break;
                    }

                    StartCoroutine(KnockBackTarget(actor));
                }
            }

            var recalculate = tile.ShouldRecalculateSlide;
            Enter(tile);
            _DistanceSlid++;

            if (recalculate && !_SlidePaused)
            {
                _SlideTween = ReCalculatePowerfulCharge(FacingDirection);
            }
            else if (!_SlidePath.Any() && !IsTeleporting)
            {
                _CompletedCharge = true;
                return;
            }
        }
        else if (!_SlidePath.Any())
        {
            _CompletedCharge = true;
        }
    }

    /// <summary>
    /// Skips actors that cannot be attacked; otherwise plays the level-3 empowered hit effect,
    /// attacks the actor's dominant space and then knocks it back opposite to FacingDirection.
    /// </summary>
    private IEnumerator KnockBackTarget(ActorBase actor)
    {
        if (!actor.CanBeAttacked)
        {
            yield break;
        }

        EmpoweredAttackEffectCtrl.Levels[3].PlayOnHitEffects(actor.CenterOfMass, actor.OccupiedSpaces);
        AudioHelper.PlaySfx(Sfx.ImpactMedium, false, 1f, .5f);
        yield return Attack((IAttackable)actor.DominateSpace);
        yield return actor.ApplyKnockback(FacingDirection.Back(),1,KnockbackType.Popup,KnockbackDuration);
 
    }

    /// <summary>
    /// Same waiting pattern as the charge, driven by the incorporeal completion flag.
    /// </summary>
    private IEnumerator IncorporealSlide_Enter()
    {
        _CompletedIncorporealSlide = false;
        _SlideTween = ReCalculateIncorpealSlide(FacingDirection);

        OnStartSlide();

        if (_SlidePath != null || _SlidePath.Any())
        {
            var waitTime = new WaitForEndOfFrame();
            while (!_CompletedIncorporealSlide)
            {
                yield return waitTime;
            }
        }

        OnSlideStop(false, true);
    }

    /// <summary>
    /// Same path construction as ReCalculatePowerfulCharge, but waypoints go to the pass-through
    /// handler.
    /// </summary>
    Tween ReCalculateIncorpealSlide(Direction direction)
    {
        if (_SlideTween != null)
        {
            _SlideTween.Kill();
        }

        _StartingTile = (TileBase)DominateSpace;
        FacingDirection = direction;
        var trace = _StartingTile.Trace(FacingDirection);
        _SlidePath = new Queue<TileBase>();

        for (int i = 0; i < trace.HitSpaces.Length; i++)
        {
            var hit = trace.HitSpaces[i];

            if (!hit.CanMoveInto(direction, false, true))
            {
                break;
            }

            _SlidePath.Enqueue(hit);
        }

        if (!_SlidePath.Any())
        {
            _CompletedIncorporealSlide = true;
            return null;
        }

        _WillTravelDistanceWithSlide = true;
        var tweenTime = _SlidePath.Count / (float)Properties.TileTimeScale;
        var speedPercent = Properties.SlideSpeedCurve.Evaluate(tweenTime);

        return transform.DOPath(_SlidePath.Select(t => t.StandPosition).ToArray(), speedPercent).OnWaypointChange(IncorporealSlide_NextTileReached);
    }

    /// <summary>
    /// Like the charge handler, except occupants are not attacked: each status's OnPassThroughActor
    /// runs for every actor on the tile. After entering, a tile that stops the slide also completes
    /// it.
    /// </summary>
    void IncorporealSlide_NextTileReached(int index)
    {
        var lastTile = (TileBase)DominateSpace;
        var tile = index == 0 ? _StartingTile : _SlidePath.Dequeue();

        if (tile != lastTile)
        {
            if (tile.OccupiedActors.Any(a => a.Impassable))
            {
                _CompletedIncorporealSlide = true;
                return;
            }

            if (lastTile != null)
            {
                Leave(lastTile);
            }

            if (tile.OccupiedActors.Any())
            {
                var actors = tile.OccupiedActors.ToArray();

                foreach (ActorStatus status in Statuses)
                {
                    foreach (IGridActor actor in actors)
                    {
                        status.OnPassThroughActor(actor);
                    }
                }
            }

            var recalculate = tile.ShouldRecalculateSlide;
            Enter(tile);
            _DistanceSlid++;

            if (recalculate && !_SlidePaused)
            {
                _SlideTween = ReCalculateIncorpealSlide(FacingDirection);
            }
            else if (!_SlidePath.Any() && !IsTeleporting)
            {
                _CompletedIncorporealSlide = true;
            }

            var stop = tile.ShouldStopPlayerSlide(this);

            if (stop)
            {
                _CompletedIncorporealSlide = true;
                return;
            }
        }
        else if (!_SlidePath.Any())
        {
            _CompletedIncorporealSlide = true;
        }
    }

    /// <summary>
    /// Walks the trace for a teleport destination. An unreachable tile falls back to a normal
    /// slide, and the search stops at a tile that halts teleports or holds a teleportable actor. An
    /// enemy found there is sent to the starting tile and stunned for 2 turns while the player
    /// takes its tile.
    /// </summary>
    IEnumerator TeleportSlide_Enter()
    {
        _StartingTile = _CurrentTile;
        var trace = _StartingTile.Trace(FacingDirection);
        IGridActor target = null;
        TileBase teleportTile = null;

        foreach (var tile in trace.HitSpaces)
        {
            if (!tile.CanTeleportTo())
            {
                _SlideTween = ReCalculateSlide(FacingDirection);
                yield break;
            }

            if (tile.ShouldStopTeleport())
            {
                teleportTile = tile;
                break;
            }

            target = tile.OccupiedActors.FirstOrDefault(a => a.CanBeTeleported);

            if (target != null)
            {
                teleportTile = tile;
                break;
            }
        }

        if (teleportTile == null)
        {
            _SlideTween = ReCalculateSlide(FacingDirection);
            yield break;
        }

        if (target != null && !(target is PickupBase) && target is GridEnemyController)
        {
            // Enemy teleport runs concurrently and is not waited for; only the player's own
            // teleport is.
            StartCoroutine(((GridEnemyController)target).TeleportMove(_StartingTile, FacingDirection.Back(), false, true));
            target.ApplyStatus<StunnedStatus>(this.gameObject, StatusDurationType.Turns, 2);
        }

        yield return TeleportMove(teleportTile, FacingDirection, true, true);

        _StateCtrl.ChangeState(PlayerStates.EndingTurn);
    }


    /// <summary>
    /// Chooses the farthest teleportable tile up to and including the first tile that halts
    /// teleports. Example: A ok, B ok, C not, D ok and halting gives D; if D is not teleportable,
    /// B. Movement is not resumed after the teleport.
    /// </summary>
    IEnumerator ReactiveTeleport_Enter()
    {
        _StartingTile = _CurrentTile;
        var trace = _StartingTile.Trace(FacingDirection);
        TileBase teleportTile = null;

        foreach (var tile in trace.HitSpaces)
        {
            if (tile.CanTeleportTo())
            {
                teleportTile = tile;
            }

            if (tile.ShouldStopTeleport())
            {
                break;
            }
        }

        if (teleportTile == null)
        {
            _SlideTween = ReCalculateSlide(FacingDirection);
            yield break;
        }

        yield return TeleportMove(teleportTile, FacingDirection, true, true, false);

        _StateCtrl.ChangeState(PlayerStates.EndingTurn);
    }

    /// <summary>
    /// An attackable cell right ahead means a normal slide, which leads to a melee slide attack.
    /// Otherwise the spear is thrown only if an attackable, unfriendly, ranged-hittable actor lies
    /// within spear range, and if none does, the player slides normally.
    /// </summary>
    IEnumerator ThrowSpear_Enter()
    {
        ActorStatusFactory.TryToGetActorStatus<SpearPotionStatus>(this, out SpearPotionStatus spearThrow);
        var cell = _CurrentTile.GetCellInLane(FacingDirection, 1);
        if (cell != null && cell.CanAttackInto(FacingDirection))
        {
            _SlideTween = ReCalculateSlide(FacingDirection);
        }
        else
        {
            var targets = _CurrentTile.Trace(FacingDirection, false, spearThrow.Range).HitActors.
                Where(a => a.CanBeAttacked && !a.Friendly && !a.IgnoreRangedAttacks).ToList();

            if (targets.Any())
            {
                yield return spearThrow.ThrowPojectile();
                _StateCtrl.ChangeState(PlayerStates.EndingTurn);
            }
            else
            {
                _SlideTween = ReCalculateSlide(FacingDirection);
                yield break;
            }
        }
    }

    /// <summary>
    /// Fades the player to a point _BonkHeight above the bonk position, runs the start callback,
    /// drops onto the bonk position, awaits the callback coroutine, jumps to the new floor's tile
    /// and lands in Idle.
    /// </summary>
    IEnumerator BonkToFloor_Enter()
    {
        // Copies the bonk position so raising it leaves _BonkPosition unchanged for the downward
        // move.
        var tempPos = new Vector3(_BonkPosition.x, _BonkPosition.y, _BonkPosition.z);
        tempPos.y += _BonkHeight;
        Animator.SetBool("plunge", true);

        yield return TeleportMove(tempPos,PortalController.TeleportTransitionStyle.fade);

        if (_StartPlungeCallback != null)
        {
            _StartPlungeCallback();
        }

        Singleton<FallStreakEffect>.Instance.Play();
        yield return transform.DOMove(_BonkPosition, _PreBonkDuration, false).SetEase(_PreBonkEase).WaitForCompletion();

        Singleton<FallStreakEffect>.Instance.Stop();
        yield return _Callback();

        yield return transform.DOJump(_newFloorStartingTile.StandPosition, 10, 1, _PostBonkDuration, false).SetEase(_PostBonkEase).WaitForCompletion();
        Enter(_newFloorStartingTile);
        Singleton<PerkStore>.Instance.OnFloorReached(_newFloor);
        Singleton<FloorController>.Instance.NewFloorReached();
        _StateCtrl.ChangeState(PlayerStates.Idle);
    }

    void BonkToFloor_Exit()
    {
       Animator.SetBool("plunge", false);
    }

    #endregion

    #region Plunge

    /// <summary>
    /// Fades run alongside the fall: the first plunge fades in, and a plunge not coming from
    /// LongPlunge fades out of the old floor. The player leaves its tiles, hops toward the door
    /// tile if it had one, then moves to the new starting tile and lands through EndingPlunge.
    /// </summary>
    public IEnumerator Plunging_Enter()
    {
        _StartPlungePosition = transform.position;

        if (_FirstPlunge)
        {
            StartCoroutine(FadeIn(Properties.Plunge_FirstPlungeFadeInTime));
        }
        else if (_StateCtrl.LastState != PlayerStates.LongPlunge)
        {
            StartCoroutine(Plunge_ExitFloorFade());
        }

        // Door space is captured before leaving, because DominateSpace no longer refers to it
        // afterward.
        var doorSpace = DominateSpace;
        Leave(OccupiedSpaces);

        StartingPlunge();
        SetGraphicPositionOffset(Properties.PlungeGraphicPositionOffset);
        AbortSlide(true, false);
        KillActorTweens();
        FacingDirection = FacingDirection.SouthFacing();
        Animator.SetBool("dashing", false);
        Animator.SetBool("plunge", true);


        if (doorSpace != null)
        {
            //We're going to have to center out the player characrter to match the location of the level door they'll be jumping at:

            yield return PlungeThroughDoorSequence(doorSpace.StandPosition);
        }

        Singleton<FallStreakEffect>.Instance.Play();
        yield return transform.DOMove(_newFloorStartingTile.StandPosition, _FloorTransistionDuration, false).SetEase(Properties.Plunge_PlungeEaseCurve).WaitForCompletion();
        _StateCtrl.ChangeState(PlayerStates.EndingPlunge);
    }

    /// <summary>
    /// Waits until the player has dropped Plunge_DropHeightBeforeFade below its height when the
    /// coroutine started, then fades out, holds and fades back in.
    /// </summary>
    IEnumerator Plunge_ExitFloorFade()
    {
        var targetY = transform.position.y - Properties.Plunge_DropHeightBeforeFade;
        yield return new WaitUntil(() => transform.position.y <= targetY);

        yield return FadeOut();
        yield return new WaitForSeconds(Properties.Plunge_ExitFloorHoldTime);
        yield return FadeIn(Properties.Plunge_ExitFloorFadeInTime);
    }

    /// <summary>
    /// Both fade helpers use the same step count and differ only in direction and duration.
    /// </summary>
    IEnumerator FadeIn(float duration)
    {
        yield return Fade(Properties.Plunge_ExitFloorFadeSteps, duration, true);
    }

    IEnumerator FadeOut()
    {
        yield return Fade(Properties.Plunge_ExitFloorFadeSteps, Properties.Plunge_ExitFloorFadeOutTime, false);
    }

    /// <summary>
    /// Single jump arc to the door position plus a configured offset.
    /// </summary>
    public IEnumerator PlungeThroughDoorSequence(Vector3 targetPosition)
    {
        yield return transform.DOJump(targetPosition + Properties.Plunge_PreJumpTargetOffset, Properties.Plunge_PreJumpStrength, 1, Properties.Plunge_PreJumpDuration).SetEase(Properties.Plunge_PreJumpEaseCurve).WaitForCompletion();
    }

    /// <summary>
    /// Rises by _ReversePlunge_Height relative to the current position, then hands over to
    /// LongPlunge to hover. ReversePlunge_Ease, set after Plunge_PlungeEaseCurve, is the ease the
    /// tween ends up with.
    /// </summary>
    private IEnumerator ReversePlunge_Enter()
    {
        _StartPlungePosition = transform.position;
        var target = DominateSpace;
        Leave(OccupiedSpaces);

        StartingPlunge();

        SetTrailEnabled(false);
        AbortSlide(true, false);
        KillActorTweens();
        FacingDirection = FacingDirection.SouthFacing();
        Animator.SetBool("dashing", false);
        Animator.SetBool("plunge", true);

        Singleton<FallStreakEffect>.Instance.Play();
        yield return transform.DOLocalMoveY(_ReversePlunge_Height, _ReversePlunge_Up_Duration).SetEase(Properties.Plunge_PlungeEaseCurve).SetRelative().SetEase(Properties.ReversePlunge_Ease).WaitForCompletion();

        _StateCtrl.ChangeState(PlayerStates.LongPlunge);
    }

    /// <summary>
    /// Same setup as Plunging_Enter without the fades; with no door a short 0.2 second pause
    /// replaces the hop before the relative fall of _LongPlungeDistance.
    /// </summary>
    public IEnumerator StartingLongPlunge_Enter()
    {
        var doorSpace = DominateSpace;
        Leave(OccupiedSpaces);

        StartingPlunge();
        SetGraphicPositionOffset(Properties.PlungeGraphicPositionOffset);
        AbortSlide(true, false);
        KillActorTweens();
        FacingDirection = FacingDirection.SouthFacing();
        Animator.SetBool("dashing", false);
        Animator.SetBool("plunge", true);

        if (doorSpace != null)
        {
            yield return PlungeThroughDoorSequence(doorSpace.StandPosition);
        }
        else
        {
            yield return new WaitForSeconds(.2f);
        }

        Singleton<FallStreakEffect>.Instance.Play();
        yield return transform.DOMoveY(-_LongPlungeDistance, _FloorTransistionDuration, false).SetRelative().SetEase(Properties.LongPlungeEaseCurve).WaitForCompletion();
        _StateCtrl.ChangeState(PlayerStates.LongPlunge);
    }

    /// <summary>
    /// The sway in LongPlunge_Update oscillates around this recorded point.
    /// </summary>
    private void LongPlunge_Enter()
    {
        _LongPlungeBasePosition = transform.position;
    }

    /// <summary>
    /// Sine sway on x and y around the base position; for example an X amount of 0.5 keeps x within
    /// 0.5 of the base. It runs on scaled Time.time.
    /// </summary>
    private void LongPlunge_Update()
    {
        var pos = transform.position;

        pos.x = _LongPlungeBasePosition.x + (Mathf.Sin(Time.time * Properties.LongPlungeSwaySpeed_X) * Properties.LongPlungeSwayAmount_X);
        pos.y = _LongPlungeBasePosition.y + (Mathf.Sin(Time.time * Properties.LongPlungeSwaySpeed_Y) * Properties.LongPlungeSwayAmount_Y);

        transform.position = pos;
    }

    /// <summary>
    /// Moves from the hovering position to the landing tile, then lands through EndingPlunge.
    /// </summary>
    private IEnumerator EndingLongPlunge_Enter()
    {
        yield return transform.DOMove(_newFloorStartingTile.StandPosition, _FloorTransistionDuration, false).SetEase(Properties.Plunge_PlungeEaseCurve).WaitForCompletion();
        _StateCtrl.ChangeState(PlayerStates.EndingPlunge);
    }

    /// <summary>
    /// Shared landing for all plunges: the player enters the new tile, landing effects play, the
    /// tile cracks, and perks and the floor controller learn of the new floor. Snap-to-tile is
    /// turned back on after the switch to Idle.
    /// </summary>
    void EndingPlunge_Enter()
    {
        Endinglunge();
        LeaveAll(false);
        Enter(_newFloorStartingTile);
        Singleton<FallStreakEffect>.Instance.Stop();
        Properties.OnPlungeScreenEffectData.Play();
        Properties.OnPlungeShockWaveData.Play(OccupiedSpaces);
        Singleton<EffectFactory>.Instance.Rockfall.Spawn(_newFloorStartingTile.StandPosition);
        Singleton<EffectFactory>.Instance.TileImpact_Big.Spawn(_newFloorStartingTile.StandPosition);
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.PlungeLand);

        _newFloorStartingTile.CrackTile();
        Animator.SetBool("plunge", false);
        Singleton<PerkStore>.Instance.OnFloorReached(_newFloor);
        Singleton<FloorController>.Instance.NewFloorReached();

        SetGraphicPositionOffset(Properties.NormalGraphicPositionOffset);
        _StateCtrl.ChangeState(PlayerStates.Idle);
        _SnapToTile = true;
    }

    #endregion

    #region EndingTurn

    /// <summary>
    /// Waits while the player has no space, such as during a teleport. It records whether the tile
    /// was telegraphed, reports moves without hits and applies a pending TeleportingStatus. It then
    /// counts the action, running a new turn when the count is reached, pauses 0.5 seconds on a
    /// telegraphed tile, and returns to Idle unless dying.
    /// </summary>
    IEnumerator EndingTurn_Enter()
    {
        while (DominateSpace == null)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitUntil(() => !IsTeleporting);
        }

        // Checked before NewTurn runs, so the extra pause reflects the danger present when the
        // action ended.
        var inTargetedTile = DominateSpace.gameObject.GetComponentInChildren<Telegraph>() != null;

        if (!AttackedEnemyThisTurn)
        {
            Singleton<PerkStore>.Instance.OnPlayerMoveWithoutAttacking();
        }
        AttackedEnemyThisTurn = false;

        _ImportantTiles.Clear();

        if (ActorStatusFactory.TryToGetActorStatus<TeleportingStatus>(this, out TeleportingStatus teleportingStatus))
        {
            yield return TeleportMove(teleportingStatus.TeleportingTile, FacingDirection, true);
        }

        _EndTurnPauseTime = Properties.EndTurnPauseDuration;

        // Example with 2 actions per turn: the first action makes the count 1, so no new turn; the
        // second makes it 2, so NewTurn runs and the count resets.
        if (++_ActionsTakenThisTurn >= ActionsPerTurn)
        {
            yield return Singleton<TurnController>.Instance.NewTurn();
            _ActionsTakenThisTurn = 0;
        }

        if (inTargetedTile)
        {
            yield return new WaitTimeScaleIndependent(.5f);
        }

        if (!IsDieing())
        { 
            _StateCtrl.ChangeState(PlayerStates.Idle);
        }
    }

    #endregion

    #region Dieing

    /// <summary>
    /// Stops movement and removes every status, then plays the death cues and blocks enemy movement
    /// on the death tile for 2 turns. After a wait it either revives through Reviving or shows the
    /// death effect, shrivels and hides the player, and finally calls Kill.
    /// </summary>
    IEnumerator Dieing_Enter()
    {
        AbortSlide(true, false);
        KillActorTweens();
        Animator.SetBool("dashing", false);

        //Just remove any status because player is dieing:
        ActorStatusFactory.Remove(Statuses);
        Singleton<MusicController>.Instance.FadeAwayCurrent(Properties.Death_MusicFadeAwayTime);
        Singleton<ProgressController>.Instance.OnPlayerDeath();

        EnrageVisualCtrl.EndEnrage();
        VulnerabilityVisualCtrl.End();

        Singleton<LightController>.Instance.SetActive(true, Properties.Death_DarkenTime);
        MessageController.SendMessage("gridActorDying", this);
        SetAnimationTrigger(Animator_DeathTriggerName);
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.DeathPlayer);
        // Falls back to the last space when the player no longer holds a dominant space.
        var deathSpace = DominateSpace != null ? DominateSpace : LastSpace;

        if (deathSpace is TileBase)
        { 
            ((TileBase)deathSpace).ApplyTileStatus<BlockedEnemyMovementTileStatus>(null, StatusDurationType.Turns, 2);
        }


        yield return new WaitForSeconds(Properties.Death_AnimationToEffectStartTime);

        if (CheatDeathChances > 0)
        {
            _StateCtrl.ChangeState(PlayerStates.Reviving);
        }
        else
        { 

            Properties.Death_Effect.Spawn(deathSpace.StandPosition);
            LeaveAll(false);
            yield return new WaitForSeconds(Properties.Death_EffectToHidePlayerTime);

            SliverSpriteEffect.StartSliverEffect(this.gameObject, 0, 1, Properties.Death_ShrivalTime);

            yield return new WaitForSeconds(Properties.Death_ShrivalTime);

            SetVisable(false);
            yield return new WaitForSeconds(Properties.Death_PostWaitTime);
            Kill();
        }
    }

    /// <summary>
    /// Called from Idle_Update when the current tile is broken or hidden.
    /// </summary>
    public void FallOffWorld()
    {
        _StateCtrl.ChangeState(PlayerStates.FallingOffWorld);
    }

    /// <summary>
    /// Visits tiles outward from the origin, nearest first, and returns the first normal,
    /// enterable, status-free tile, or null when none remains.
    /// </summary>
    private TileBase GetDropInTile(IOccupiable orgin)
    {
        var rings = orgin.GetTilesByRange();
        var tile = (TileBase)rings.GetNextClosest();

        while (tile != null)
        {
            if ((tile is NormalTile) && tile.CanMoveInto(Direction.None, true) && !tile.HasTileStatus())
            {
                break;
            }

            tile = (TileBase)rings.GetNextClosest();
        }

        return tile;
    }

    /// <summary>
    /// Picks the landing tile before leaving the current one. The player falls, vanishes, reappears
    /// above the landing tile and drops onto it, pushing occupants away before entering. Fall
    /// damage with a null source applies unless trap effects are ignored, and the player returns to
    /// Idle unless that damage was fatal.
    /// </summary>
    IEnumerator FallingOffWorld_Enter()
    {
        var landingTile = GetDropInTile(LastNormalTile);

        Leave(DominateSpace);
        ResetGraphicPosition();

        yield return transform.DOMoveY(-Properties.FallOffWorld_Fall_Distance,
            Properties.FallOffWorld_Fall_Duration).SetRelative().SetEase(Properties.FallOffWorld_Fall_Ease).WaitForCompletion();

        SetVisable(false);

        yield return new WaitForSeconds(Properties.FallOffWorld_Transition_Duration);

        ResetGraphicPosition();
        SetVisable(true);
        var fallStart = landingTile.StandPosition;
        fallStart.y += Properties.FallOffWorld_Respawn_Height;
        transform.position = fallStart;

        yield return new WaitForEndOfFrame();

        yield return transform.DOMove(landingTile.StandPosition, Properties.FallOffWorld_Respawn_Duration,
           false).SetEase(Properties.FallOffWorld_Respawn_Ease).WaitForCompletion();

        yield return landingTile.PushOccupiedAway(gameObject, 1);
        Enter(landingTile);
        SetStandingPosition(landingTile);

        if (!ShouldIgnoreTrapEffect(null))
        {
            yield return ApplyDamage(Properties.FallOffWorld_DamageTaken, null);
        }

        Singleton<PerkStore>.Instance.OnPlayerFallingOffWorld();

        if (!IsDieing())
        { 
            _StateCtrl.ChangeState(PlayerStates.Idle);
        }
    }

    #endregion

    #region Teleporting

    /// <summary>
    /// Moves to the status's target tile, removes the status and returns to Idle.
    /// </summary>
    IEnumerator Teleporting_Enter()
    {
        ActorStatusFactory.TryToGetActorStatus<TeleportingStatus>(this, out TeleportingStatus teleportStatus);
        yield return TeleportMove(teleportStatus.TeleportingTile, FacingDirection, true, false);
        teleportStatus.RemoveStatus();
        _StateCtrl.ChangeState(PlayerStates.Idle);
    }

    #endregion

    #region Reviving

    /// <summary>
    /// Plays the revive effect, waits the death animation time and restores lighting and music. It
    /// then uses up one extra life, plays the revive animation, clears m_DamageToBeTaken and
    /// refills health before returning to Idle.
    /// </summary>
    IEnumerator Reviving_Enter()
    {
        Properties.Revive_Effect.Spawn(CenterOfMass);
        yield return new WaitForSeconds(DeathData.DeathAnimationTime);

        Singleton<LightController>.Instance.SetActive(false, Properties.Revive_LightenTime);
        ScrollingCombatText.Spawn(ActorPosition,"Extra Life",Singleton<GameInfo>.Instance.DamageNumberScrollDuration, Color.white, Ease.OutBack);
        Singleton<CellBlockController>.Instance.StartCurrentCellBlocksBasicMusic();

        CheatDeathChances--;
        SetAnimationTrigger("Revive");
        yield return new WaitForSeconds(.5f);
        m_DamageToBeTaken = 0;
        HealthCtrl.HealthPoints.SetToMax();
        _StateCtrl.ChangeState(PlayerStates.Idle);
    }

    #endregion

    #region Incapacitated

    /// <summary>
    /// Enters a frozen state that lasts until something else changes the state, such as
    /// RegainControl.
    /// </summary>
    public void Incapacitate()
    {
        _StateCtrl.ChangeState(PlayerStates.Incapacitated);
    }

    /// <summary>
    /// Stops any slide, plays the hit animation, and after 0.3 seconds freezes the animator on that
    /// pose and hides the shadow.
    /// </summary>
    IEnumerator Incapacitated_Enter()
    {
        AbortSlide();
        Animator.SetTrigger("getHit",true);
        yield return new WaitForSeconds(.3f);
        Animator.SetPlaybackSpeed(0f);
        Shadow.SetActive(false);
    }

    /// <summary>
    /// Restores animator speed, graphic position and shadow changed on entry.
    /// </summary>
    void Incapacitated_Exit()
    {
        Animator.SetPlaybackSpeed(1f);
        ResetGraphicPosition();
        Shadow.SetActive(true);
    }

    #endregion
}
