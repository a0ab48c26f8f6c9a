/*
 * Acts as a falling hazard aimed at one tile. Initialize stores the target tile and starts a
 * MonsterLove state machine in Spawning, which shows the molten graphic, telegraphs the tile and
 * waits for the next turn. On that turn the glob tweens onto the tile over a slightly randomized
 * time and plays the impact. Landed then damages the tile, enters and leaves it so tile events
 * fire, spawns EnemyTypeToSpawn if nothing else is on the tile, and destroys the glob. Most
 * IGridActor members return fixed answers: the glob blocks movement traces and cannot be attacked,
 * knocked back, teleported or given statuses, and damage only changes its state.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using MonsterLove.StateMachine;
using UnityEngine;
public class MoltenFallingGlob : MonoBehaviour, IGridActor
{
    public enum MoltenGlobStates
    {
        Spawning,
        Falling,
        Landed,
        Forging,
        Dieing
    }

    public EffectFactory.Effect DetonationEffect;
    public float ImpactOffsetTime = 0.2f;
    public EnemyTypeData EnemyTypeToSpawn;

    public int BaseAttackPower = 1;

    [Header("Fall Properties")]
    public float BaseFallDuration = 0.5f;
    public float FallDurationOffset = 0.1f;
    public GameObject MoltenGlobGraphic;
    public GameObject CooledGlobGraphic;
    public Ease FallEase;

    public BlockBossController Boss;

    private StateMachine<MoltenGlobStates> _StateMachine;

    #region IGridActor Implementation

    public bool Impassable
    {
        get { return true; }
    }

    public virtual bool IgnoreRangedAttacks
    {
        get { return false; }
    }

    public bool CanBeAttacked
    {
        get { return false; }
    }

    public bool CanBeKnockedBack
    {
        get { return false; }
    }

    public virtual bool Targeted { get; set; }

    public virtual bool Friendly
    {
        get { return false; }
    }

    public Vector3 ActorPosition
    {
        get { return transform.position; }
    }


    public bool ShouldIgnoreGroundBaseTraps()
    {
        return true;
    }


    public bool CanBeEffectedByStatuses
    {
        get { return false; }
    }

    public virtual bool CanBeTargeted
    {
        get { return true; }
    }

    public virtual int AttackPower
    {
        get
        {
            // Statuses always returns an empty array, so the sum is 0. For example,
            // BaseAttackPower 1 gives AttackPower 1.
            return BaseAttackPower +
                   Statuses.Sum(s => s.ModifiedAttack);
        }
    }

    public bool CanBeTeleported
    {
        get { return false; }
    }

    public Direction FacingDirection
    {
        get { return Direction.None; }
        // Assignments are discarded, so FacingDirection stays None.
        set { }
    }

    public System.Collections.Generic.List<IOccupiable> OccupiedSpaces { get; set; }

    public event OnActorTakenDamagedHandler OnActorDamagedEvent;
    public event OnActorKilledEventHandler OnActorKilled;
    public event OnActorDieingEventHandler OnActorDieing;
    public event OnActorEnteredTileEventHandler OnActorEnteredTile;
    public event OnActorLeaveTileEventHandler OnActorLeaveTile;

    public bool BlockGridTrace => true;

    public ActorStatus[] Statuses { get { return new ActorStatus[0]; } }

    /// <summary>
    /// Reads through DominateSpace, so it only works once Initialize has set the tile.
    /// </summary>
    public FloorInfo Floor { get { return DominateSpace.Floor; } }
    public IOccupiable DominateSpace { get; set; }

    #endregion

    private void Awake()
    {
        // Created in Awake so the list exists before any grid code reads or fills it.
        OccupiedSpaces = new System.Collections.Generic.List<IOccupiable>();
    }

    public void AnotherActorEnteredTile(IGridActor otherActor)
    {
    }

    public float GetCurrentHealthPercent()
    {
        return -1f;
    }

    public bool BlocksMovement()
    {
        return false;
    }

    public virtual void StopMovement()
    {

    }

    public virtual void ResumeMovement()
    {
    }

    public IEnumerator ApplyDamage(int amount,
                                   object source,
                                   Direction direction = Direction.None,
                                   DamageType damageType = DamageType.Normal)
    {
        // A Slam hit switches to Forging and does nothing else. Every other damage type, Normal
        // included, switches to Dieing. Both paths need Initialize to have created _StateMachine
        // first.
        if (damageType == DamageType.Slam)
        {
            _StateMachine.ChangeState(MoltenGlobStates.Forging);
            yield break;
        }

        _StateMachine.ChangeState(MoltenGlobStates.Dieing);
    }

    public IEnumerator ApplyKnockback(Direction direction,
                                      int amount,
                                      KnockbackType knockbackType,
                                      float duration,
                                      int stunDuration = 2)
    {
        yield break;
    }

    public bool IsDieing()
    {
        return false;
    }

    public bool CanShareTile()
    {
        return false;
    }

    public void Initialize(TileBase targetTile)
    {
        // The state machine is created here rather than in Awake, so ApplyDamage and the state
        // callbacks work only after this call. DominateSpace is set before Spawning is entered
        // because Spawning_Enter telegraphs on it.
        _StateMachine = StateMachine<MoltenGlobStates>.Initialize(this);

        DominateSpace = targetTile;

        _StateMachine.ChangeState(MoltenGlobStates.Spawning);
    }

    public void Enter(System.Collections.Generic.IEnumerable<IOccupiable> spaces, bool triggerEvents)
    {
        foreach (var occSpace in spaces)
        {
            occSpace.Enter(this, triggerEvents);
        }
    }

    public void Leave(System.Collections.Generic.IEnumerable<IOccupiable> spaces, bool triggerEvents)
    {
        foreach (var occSpace in spaces)
        {
            occSpace.Leave(this, triggerEvents);
        }
    }


    public virtual void OnOccupiedSpaceTargeted()
    {
    }

    public virtual void OnOccupiedSpaceUnTargeted()
    {
    }

    public virtual bool ShouldIgnoreTrapEffect(Trap trap)
    {
        return true;
    }

    private IEnumerator Spawning_Enter()
    {
        AudioHelper.PlaySfx(GameInfo.Instance.MainSfxLib.MoltenGlobSpawn);

        yield return new WaitForSeconds(0.1f);

        MoltenGlobGraphic.SetActive(true);
        CooledGlobGraphic.SetActive(false);

        ((TileBase)DominateSpace).ShowTelegraph(this);
        // Subscribing after the short delay means the fall is triggered by the first turn that
        // starts after the glob appears.
        TurnController.Instance.OnNewTurnEvent += OnNewTurn;
    }

    private void OnNewTurn(int turnNumber)
    {
        // Only one new turn is handled, because leaving Spawning unsubscribes this handler.
        _StateMachine.ChangeState(MoltenGlobStates.Falling);
    }

    private void Spawning_Exit()
    {
        TurnController.Instance.OnNewTurnEvent -= OnNewTurn;
    }

    private IEnumerator Falling_Enter()
    {
        // Fall time is the base plus up to FallDurationOffset. For example, 0.5 plus a value from
        // 0 to 0.1 gives 0.5 to 0.6 seconds.
        var dur = BaseFallDuration + UnityEngine.Random.Range(0f, FallDurationOffset);
        yield return transform.DOMove(DominateSpace.StandPosition, dur).SetEase(FallEase);

        // The two waits put the impact sound and effect ImpactOffsetTime before the switch to
        // Landed. With dur 0.55 and an offset of 0.2, the impact comes 0.35 s after this wait
        // starts and Landed follows 0.2 s later.
        yield return new WaitForSeconds(dur - ImpactOffsetTime);
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.GooImpact);
        DetonationEffect.Spawn(DominateSpace.StandPosition);

        yield return new WaitForSeconds(ImpactOffsetTime);

        _StateMachine.ChangeState(MoltenGlobStates.Landed);
    }

    private IEnumerator Landed_Enter()
    {
        var tile = (TileBase)DominateSpace;

        // Damages the tile with AttackPower, passing the glob's GameObject as the source, and
        // waits for that coroutine to finish.
        yield return tile.ApplyDamage(AttackPower,
                                      gameObject);

        // Snaps the glob onto the tile's stand position, whatever point the tween reached.
        transform.position = DominateSpace.StandPosition;

        // Prematurely hide the telegraph
        tile.HideTelegraph(this);

        // Entering and then leaving with events on lets the tile react to the landing without
        // keeping the glob as an occupant, so the check below counts only other actors.
        DominateSpace.Enter(this, true);
        _StateMachine.ChangeState(MoltenGlobStates.Landed);

        DominateSpace.Leave(this, true);

        // A casing spawns only if no actor is left on the tile, and it gets the same Boss
        // reference.
        if (!tile.OccupiedActors.Any())
        {
            var a = ActorFactory.SpawnActor(EnemyTypeToSpawn, DominateSpace, true);
            (a as MoltenCasing).Boss = Boss;
        }

        // The glob removes itself once landing finishes, whether or not a casing spawned.
        Destroy(gameObject);
    }


    private void Landed_Update()
    {
        // Holds the glob on the tile's stand position each frame while it is in Landed.
        transform.position = DominateSpace.StandPosition;
    }

    public void Death(object source)
    {
    }
}
