/*
 * Every grid tile sits on a Cell and passes occupancy, tracing and lane lookups to it, while
 * keeping its own access, broken and hidden flags. Initialize sets a tile up from seed data: it
 * may spawn a placed actor, mark spawn tiles, apply a portal status, and subscribe to new turns so
 * PendingOccupency is cleared each turn. Movement, teleport, attack and pathfinding checks combine
 * these flags with the cell's occupants and the tile's statuses. Damage and knockback are handed
 * on to the occupants. Visual effects move the transform with DOTween and return it to
 * BaseLocalPosition.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;


/// <summary>
/// The base class for all tiles in the puzzle grid.
/// </summary>
public abstract class TileBase : MonoBehaviour, IAttackable, IOccupiable
{
    public bool Accessable = true;

    [HideInInspector]
    public bool Broken;

    [HideInInspector]
    public bool Hidden;

    private float _RaiseSmooth = 16f;
    private float _LowerSmooth = 16f;
    private Vector3 OccupiedOffset = new Vector3(0, 1.5f, -1.5f);

    [Header("Sinking Tile")] 
    public float SinkDistance = 10f;
    public float SinkDuration = 5f;

    /// <summary>
    /// Cleared at the start of every turn by Instance_OnNewTurnEvent.
    /// </summary>
    public IGridActor PendingOccupency;

    public Vector3 TargetPosition;

    private Vector3 StandingOffset = new Vector3(0, 0, -1);

    /// <summary>
    /// The local position that Punch, Bounce and ResetPosition restore; Initialize sets it to zero.
    /// </summary>
    public Vector3 BaseLocalPosition;

    public delegate void ActorEnterTileEventHandler(IGridActor actor, TileBase tile);

    public ActorEnterTileEventHandler OnActorEnterTile;

    public delegate void ActorLeaveTileEventHandler(IGridActor actor, TileBase tile);

    public ActorLeaveTileEventHandler OnActorLeaveTile;


    public TileSeedInfo _SeedInfo;

    public bool BlocksTrace;

    public Cell Cell;

    public bool PlayerSpawn;

    public bool EnemySpawn;

    public SoundEffectsLibraryData Sfx => Singleton<GameInfo>.Instance.MainSfxLib;

    public virtual bool ShouldHaultTurn =>
        this.Statuses().Any(s => s.ShouldHaultTurn);

    public object Targeted { get; set; }

    public object Locked { get; set; }

    public virtual bool ShouldRecalculateSlide => this.Statuses().Any(s => s.ShouldReCalculateSlide);

    /// <summary>
    /// Builds a new list on each access by filtering the cell's occupants down to pickups.
    /// </summary>
    public List<PickupBase> Pickups =>
        OccupiedActors.Where(a => a is PickupBase).Cast<PickupBase>().ToList();

    /// <summary>
    /// A pickup that stops slides decides first; otherwise any tile status with ShouldStopSlide
    /// stops the slide.
    /// </summary>
    public virtual bool ShouldStopPlayerSlide(IGridActor actor)
    {
        var stopPickup = Pickups.Any(p => p.ShouldStopSlide);
        if (!stopPickup)
        {
            return this.Statuses().Any(s => s.ShouldStopSlide);
        }

        return true;
    }

    public GridSpriteController SpriteCtrl
    {
        // Looked up with GetComponentInChildren on every access rather than cached.
        get { return GetComponentInChildren<GridSpriteController>(); }
    }

    public int Row => Cell.Row;

    public int Column => Cell.Column;

    public int FloorNumber => Floor.Number;

    public FloorInfo Floor
    {
        get { return Cell._Grid.floorInfo; }
    }


    public virtual bool ShouldStopTeleport()
    {
        return false;
    }

    public List<IGridActor> OccupiedActors => Cell.OccupiedActors;

    #region Target

    /// <summary>
    /// Not targetable while broken or hidden, or by the object already targeting it; with Targeted
    /// == A, Targetable(A) is false and Targetable(B) is true.
    /// </summary>
    public bool Targetable(object by)
    {
        return !Broken && !Hidden && (Targeted == null || Targeted != by);
    }

    public virtual void OnSpaceTargeted()
    {
        foreach (var actor in OccupiedActors)
        {
            actor.OnOccupiedSpaceTargeted();
        }
    }

    public virtual void OnSpaceUnTargeted()
    {
        foreach (var actor in OccupiedActors)
        {
            actor.OnOccupiedSpaceUnTargeted();
        }
    }

    #endregion

    public virtual Vector3 StandPosition
    {
        get { return transform.position + StandingOffset; }
    }


    public virtual bool Safe => true;

    public Vector3 LocalStandPosition
    {
        get { return transform.localPosition + StandingOffset; }
    }

    public float RaiseSmooth
    {
        get { return _RaiseSmooth; }
        set { _RaiseSmooth = value; }
    }

    public virtual void Initialize(TileSeedInfo seedInfo)
    {
        _SeedInfo = seedInfo;

        Accessable = _SeedInfo.Accessable;

        // None and GameObject are excluded from the factory. A GameObject placement is
        // instantiated only when a prefab is given, and that prefab needs an ActorBase component.
        if (seedInfo.PlacedObjectType != PlacedObjectType.None && seedInfo.PlacedObjectType != PlacedObjectType.GameObject)
        {
            ActorFactory.Instance.Spawn(seedInfo.PlacedObjectType, this);
        }
        else if (seedInfo.PlacedObjectType == PlacedObjectType.GameObject && seedInfo.PlacedGameObject != null)
        {
            Instantiate(seedInfo.PlacedGameObject).GetComponent<ActorBase>().Initialize(this, null);
        }

        BaseLocalPosition = Vector3.zero;

        PlayerSpawn = seedInfo.Type == TileSeedType.PLAYER_SPAWN;
        EnemySpawn = seedInfo.Type == TileSeedType.ENEMY_SPAWN;

        if (seedInfo.TileStatusArguments != null)
        {
            // Only Portal and LichTransitionPortal statuses come from seed data, and both last
            // forever.
            if (seedInfo.TileStatusArguments.TileStatusType == TileStatusTypes.Portal)
            {
                this.ApplyTileStatus<PortalTileStatus>(gameObject, StatusDurationType.Forever, 1,
                    seedInfo.TileStatusArguments);
            }
            else if (seedInfo.TileStatusArguments.TileStatusType == TileStatusTypes.LichTransitionPortal)
            {
                this.ApplyTileStatus<LichPortalTileStatis>(gameObject, StatusDurationType.Forever, 1,
                    seedInfo.TileStatusArguments);
            }
        }

        TurnController.Instance.OnNewTurnEvent += Instance_OnNewTurnEvent;
    }

    /// <summary>
    /// Works on a copy because pushing or damaging can change the occupants mid-loop. The source is
    /// skipped, and a knocked-back actor is pushed before it is damaged, each step awaited in turn.
    /// </summary>
    public IEnumerator PushOccupiedAway(GameObject source, int damage = 1)
    {
        var actors = OccupiedActors.ToList();
        foreach (var actor in actors)
        {
            if (actor.gameObject != source && actor is ActorBase)
            {
                if (actor.CanBeKnockedBack)
                {
                    yield return ((ActorBase) actor).PushToClosestFreeSpace();
                }

                if (actor.CanBeAttacked)
                {
                    yield return ((ActorBase) actor).ApplyDamage(damage, source, Direction.None, DamageType.Normal);
                }
            }
        }
    }

    #region Effects

    private Tweener tween;

    /// <summary>
    /// Killing the running tween and snapping back first keeps repeated hits from stacking offsets;
    /// direction (0,1,0) with strength 0.5 punches half a unit up.
    /// </summary>
    public void Punch(Vector3 direction, float stength, float duration, int vibro, float elasticity, Ease ease)
    {
        if (tween != null)
        {
            tween.Kill();
        }

        ResetPosition();

        tween = transform.DOPunchPosition(direction * stength, duration, vibro, elasticity)
            .SetEase(ease)
            .OnComplete(() => { ResetPosition(); });
    }

    public void Bounce(float intensity, float duration, Ease ease)
    {
        if (tween != null)
        {
            tween.Kill();
        }

        ResetPosition();

        // Drops by intensity over half the duration and yoyos back over the other half; 0.4 over
        // 0.2 s sinks 0.4 units in 0.1 s and returns in 0.1 s.
        tween = transform.DOBlendableLocalMoveBy(Vector3.down * intensity, duration / 2f)
            .SetLoops(2, LoopType.Yoyo)
            .SetRelative()
            .SetEase(ease)
            .OnComplete(() => { ResetPosition(); });
    }

    public void ResetPosition()
    {
        transform.localPosition = BaseLocalPosition;
    }

    #endregion

    #region Listeners

    private void Instance_OnNewTurnEvent(int turnNumber)
    {
        PendingOccupency = null;
    }

    #endregion

    #region Behaviours

    /// <summary>
    /// An inaccessible tile ignores the enter entirely, so its cell never records the actor. With
    /// events on, the tile's own event fires first, then every other occupant is told, using a
    /// snapshot that leaves out the newcomer.
    /// </summary>
    public void Enter(IGridActor actor, bool triggerEvents = true)
    {
        if (!Accessable)
        {
            return;
        }

        Cell.Enter(actor, triggerEvents);

        if (triggerEvents)
        {
            OnActorEnter(actor);

            var actors = OccupiedActors.Except(new[] {actor}).ToArray();

            foreach (var occupiedActor in actors)
            {
                occupiedActor?.AnotherActorEnteredTile(actor);
            }
        }
    }

    protected virtual void OnActorEnter(IGridActor actor)
    {
        if (OnActorEnterTile != null)
        {
            OnActorEnterTile.Invoke(actor, this);
        }
    }

    
    /// <summary>
    /// Broken is set immediately even though FallDown sinks over SinkDuration; a style outside the
    /// switch only plays the sound.
    /// </summary>
    public void Break(TileBreakStyle tileBreakStyle = TileBreakStyle.FlyUp)
    {
        AudioHelper.PlaySfx(Sfx.Tile_Breaking);
        switch (tileBreakStyle)
        {
            case TileBreakStyle.FlyUp:
                Singleton<EffectFactory>.Instance.TileEffect_Break_FlyUp.Spawn(transform.position);
                SpriteCtrl.SetVisible(false);
                break;
            case TileBreakStyle.FallDown:
                Singleton<EffectFactory>.Instance.TileEffect_Break_FallDown.Spawn(transform.position);
                StartCoroutine(SinkTile());
                break;
        }

        Broken = true;
    }

    private IEnumerator SinkTile()
    {
        // Sinks the sprite SinkDistance units from where it is while each child sprite darkens to
        // black, then hides it once SinkDuration has passed.
        SpriteCtrl.transform.DOMoveY(-SinkDistance, SinkDuration).SetRelative();
        foreach (var c in GetComponentsInChildren<GridSpriteController>())
        {
            c.sprite.DOColor(Color.black, SinkDuration);
        }

        yield return new WaitForSeconds(SinkDuration);
        SpriteCtrl.SetVisible(false);
    }

    public void Leave(IGridActor actor, bool triggerEvents = true)
    {
        // Unlike Enter, leaving does not check Accessable.
        Cell.Leave(actor, triggerEvents);

        if (triggerEvents)
        {
            OnActorLeave(actor);
        }
    }

    protected virtual void OnActorLeave(IGridActor actor)
    {
        if (OnActorLeaveTile != null)
        {
            OnActorLeaveTile.Invoke(actor, this);
        }
    }

    public bool CanPlayerSpawnOn()
    {
        return PlayerSpawn && Accessable;
    }

    public bool CanEnemySpawnOn()
    {
        return EnemySpawn && Accessable;
    }

    public virtual bool ShouldBlockTrace()
    {
        // Blocks only when both the tile flag and the cell agree.
        return BlocksTrace && Cell.ShouldBlockTrace();
    }

    public virtual bool BlocksMovement()
    {
        return OccupiedActors.Any(e => e.BlocksMovement());
    }

    public virtual bool CanTeleportTo()
    {
        if (Broken || Hidden)
        {
            return false;
        }

        // Only impassable occupants prevent teleporting here.
        return OccupiedActors.All(a => !a.Impassable);
    }

    public virtual bool CanMoveInto(Direction direction = Direction.None, bool IsNpc = true, bool ignoreOccupied = false)
    {
        // Blocks inaccessible, broken or hidden tiles, any living occupant that cannot share, and,
        // for NPCs, BlockedEnemyMovementTileStatus. ignoreOccupied skips the occupant check, and
        // null or dying occupants never block.
        if (!Accessable
            || Broken
            || Hidden
            || (
                !ignoreOccupied &&
                OccupiedActors.Any(a => a != null && !a.CanShareTile() && !a.IsDieing())
            )
            || (IsNpc && this.HasTileStatus<BlockedEnemyMovementTileStatus>())
        )
        {
            return false;
        }


        return true;
    }


    public virtual bool CanAttackInto(Direction direction)
    {
        return OccupiedActors.Any(a => a.CanBeAttacked && !a.IsDieing());
    }

    public virtual int GetPathNavigationCost()
    {
        // A dark flame weighs this tile ten times a normal one in path costs.
        if (this.HasTileStatus<DarkFlameTileStatus>())
        {
            return 10;
        }

        return 1;
    }

    public virtual void CrackTile()
    {
    }

    public virtual IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None,
        DamageType damageType = DamageType.Normal, System.Action<IGridActor> onActorHit = null)
    {
        // A copy is taken so deaths during damage don't alter the loop; null or dying occupants
        // are skipped, and onActorHit runs after each hit finishes.
        List<IGridActor> actors = new List<IGridActor>(OccupiedActors);
        if (actors.Any())
        {
            foreach (var actor in actors)
            {
                if (actor != null && !actor.IsDieing())
                {
                    yield return actor.ApplyDamage(amount, source, direction, damageType);
                    if (onActorHit != null)
                    {
                        onActorHit(actor);
                    }
                }
            }
        }
    }

    public virtual IEnumerator ApplyKnockback(int knockbackPower, Direction direction,
        KnockbackType knockbackType = KnockbackType.Slide, float duration = 0.1f)
    {
        // Same snapshot approach as ApplyDamage; each knockback finishes before the next begins.
        List<IGridActor> actors = new List<IGridActor>(OccupiedActors);
        if (actors.Any())
        {
            foreach (var actor in actors)
            {
                if (actor != null)
                {
                    yield return actor.ApplyKnockback(direction, knockbackPower, knockbackType, duration);
                }
            }
        }
    }


    public Datatypes.TileHitTraceInfo Trace(Direction direction, bool stopAtGap = true, int range = 100,
        bool ignoreBlockedTrace = false)
    {
        return Cell.Trace(direction, stopAtGap, range, ignoreBlockedTrace);
    }

    #endregion

    public List<TileBase> GetNeighboringTiles()
    {
        var neigboringTiles = new List<TileBase>();
        // Only the four diagonal directions are neighbours here.
        neigboringTiles.AddIfUnique(GetTileInLane(Direction.NorthEast, 1));
        neigboringTiles.AddIfUnique(GetTileInLane(Direction.SouthEast, 1));
        neigboringTiles.AddIfUnique(GetTileInLane(Direction.NorthWest, 1));
        neigboringTiles.AddIfUnique(GetTileInLane(Direction.SouthWest, 1));
        return neigboringTiles;
    }

    public TileBase GetTileInLane(Direction direction, int spacesAway = 1)
    {
        var cellInlane = Cell.GetCellInlane(direction, spacesAway);
        var tileInLane = cellInlane != null ? cellInlane.Tile : null;

        // Broken or hidden tiles count as absent, whereas GetCellInLane returns the cell
        // regardless.
        if (tileInLane == null || (tileInLane.Broken || tileInLane.Hidden))
        {
            return null;
        }

        return tileInLane;
    }

    public Cell GetCellInLane(Direction direction, int spacesAway = 1)
    {
        return Cell.GetCellInlane(direction, spacesAway);
    }

    public TileBase[] GetAllTilesInRow(Direction direction)
    {
        // An empty forward trace returns an empty array; otherwise the spaces hit tracing the
        // opposite way, up to 100, are returned.
        if (!Trace(direction, true, 100, true).HitSpaces.Any())
        {
            return new TileBase[0];
        }

        return Trace(direction.Back(), true, 100, true).HitSpaces;
    }


    protected virtual void OnDestroy()
    {
        if (TurnController.Instance != null)
        {
            TurnController.Instance.OnNewTurnEvent -= Instance_OnNewTurnEvent;
        }

        // A copy is iterated because each actor leaves this tile during the loop, with events
        // suppressed.
        foreach (var actor in OccupiedActors.ToList())
        {
            actor.Leave(new List<IOccupiable> {this}, false);
        }
    }

    UnityEngine.GameObject IOccupiable.gameObject
    {
        get { return base.gameObject; }
    }

    Transform IOccupiable.transform
    {
        get { return base.transform; }
    }


    private void UpdateDrawOrder()
    {
        // Draw order is row plus column, so row 2, column 3 draws at 5, the same as row 4, column
        // 1.
        SpriteCtrl.SetSpriteDrawOrder(Row + Column);
    }
}
