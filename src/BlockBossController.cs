/*
 * Base class for a boss actor on the grid. It answers the IGridActor queries with mostly fixed
 * values: the boss is impassable, cannot be knocked back and ignores ground traps. It also tracks
 * which floor spaces it occupies and turns incoming damage into health loss, hit effects and
 * batched damage numbers. Awake records the static CurrentBoss and creates the occupied list, and
 * Start then reads Health, the skeleton, particle emitters and the floor's pairing data, so Floor
 * must already be set by then. Death clears the floor, and PostBossEndSequence reveals hidden
 * tiles, switches music, launches a reward pickup and destroys the boss.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BlockBossController : MonoBehaviour, IGridActor
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so with more than one boss it holds the one that woke
    /// last, and destroying any of them clears it.
    /// </summary>
    public static BlockBossController CurrentBoss;

    public AudioClip BossMusicClip;

    public Vector3 DamageNumbersSpawnOffset;
    /// <summary>
    /// Window in seconds during which separate hits are summed into one floating damage number.
    /// </summary>
    private float m_DamageAggregationTime = .1f;
    /// <summary>
    /// True while a summing window is open; hits that arrive then only add to m_DamageToBeTaken,
    /// which is shown and reset to zero when the window closes.
    /// </summary>
    private bool m_RecentlyDamaged;
    private int m_DamageToBeTaken;

    [Header("Death Sequence")]
    public float DyingHoldDuration = 2f;
    public float DeathAnimationDelay = 0.2f;
    public float DelayBeforeExplosions = 1f;
    public string DeathAnimationTrigger = "Death";
    public float DeathScreenShakeStrength = 2f;
    public float DeathScreenShakeDuration = 2f;
    public float DeathScreenShakeStartDelay = 0.5f;
    public int DeathFadeOutSteps = 4;
    public float DeathTimeBeforeFadingStart = 2f;
    public float DyingCrumbleDuration = 3f;
    public string DeathCrumbleTrigger = "Crumble";
    public float DyingCrumbleSinkDistance = 25f;
    public Ease DyingCrumbleSinkEase;
    public EffectFactory.Effect DyingExplosionEffect;
    public ScreenEffectData BossDyingScreenEffectData;
    public BossHealthBarModule Healthbar;
    public Bounds Bounds;
    public GameObject HealthBarPrefab;
    public SpineAnimationController AnimationCtrl;
    public Spine.Unity.SkeletonAnimator SkeletonAnimator;
    public Transform GraphicTranform;
    public float DeathHoldWaitTime = 2f;
    public float BossDyingMusicFadeTime = 1f;
    public float PostBossMusicFadeDuration = 3f;
    public float FloorBreakawayScreenShakeStrength = 3f;
    public float FloorBreakawayDuration = 5f;
    public float BossDyingCameraDelay = 1.5f;
    public float BossDyingCameraFocusHoldTime = 4f;
    public float PostBossDeathShakeDuration = 2f;
    public int HealthPickupsToDrop = 7;
    public int ArmorPickupToDrop = 2;
    public Vector3 CameraFocusOffset = new Vector3(0, 10, 0);

    public string PostBossDoorSpawnTag = "PostBossPickupSpawn";
    public string PostBossPickupTileTag = "PostBossPickupSpawn";
    public bool Attackable = true;
    public bool ImmuneToPoison;
    public string BossSpawnLocationTag = "Boss.Spawn";

    protected ParticleSpawnRandomizer[] _ParticleEmitters;

    protected List<IColorable> _GraphicElements = new List<IColorable>();

    protected FloorPairingData _FloorPairingData;

    [Header("On Hit")]
    public Color OnHitFlashColor = Color.white;

    public float OnHitFlashDuration = 0.2f;
    public int OnHitFlashCount = 1;

    public float OnHitCameraShakeDuration = 0.1f;
    public float OnHitCameraShakeStrength = 1f;

    public int BaseAttackPower = 1;

    private Direction _facingDirection;
    public Health Health;

    public float PostBossPickupJumpPower = 20f;
    public float PostBossPickupJumpDuration = 5f;
    public Vector3 PostBossPickupSpawnOffset;
    public Ease PostBossPickupJumpEase;

    public abstract bool IsDieing();

    /// <summary>
    /// Statuses, knockback and teleporting are always refused, and ApplyKnockback below does
    /// nothing.
    /// </summary>
    public bool CanBeEffectedByStatuses { get { return false; } }

    public bool CanBeKnockedBack { get { return false; } }

    public SoundEffectsLibraryData Sfx { get { return Singleton<GameInfo>.Instance.MainSfxLib; } }
    public virtual bool IgnoreRangedAttacks { get { return false; } }

    public bool CanBeAttacked
    {
        get { return Attackable; }
    }

    public bool Impassable
    {
        get { return true; }
    }

    public virtual bool CanBeTargeted { get { return true; } }

    public bool Targeted
    {
        get;
        set;
    }

    public virtual bool Friendly { get { return false; } }

    public Vector3 ActorPosition
    {
        get
        {
            // Reads the graphic child rather than the root, so offsets applied through
            // SetXYPosition move the reported position too.
            return GraphicTranform.position;
        }
    }

    public event OnActorTakenDamagedHandler OnActorDamagedEvent;

    public event OnActorKilledEventHandler OnActorKilled;

    public event OnActorDieingEventHandler OnActorDieing;

    public event OnActorEnteredTileEventHandler OnActorEnteredTile;

    public event OnActorLeaveTileEventHandler OnActorLeaveTile;

    public bool ShouldIgnoreGroundBaseTraps()
    {
        return true;
    }

    public virtual int AttackPower
    {
        get
        {
            // Adds ModifiedAttack from every ActorStatus component; base 1 with statuses of +2 and
            // -1 gives 2, and with no statuses it is just the base.
            return BaseAttackPower + Statuses.Sum((s) => s.ModifiedAttack);
        }
    }

    public bool BlocksMovement()
    {
        return false;
    }

    public bool CanBeTeleported { get { return false; } }

    public virtual Direction FacingDirection
    {
        get { return _facingDirection; }
        set
        {
            // The animation controller is optional, but the direction is stored either way.
            if (AnimationCtrl != null)
                AnimationCtrl.SetDirection(value);

            _facingDirection = value;
        }
    }

    public virtual void SetVisable(bool visable)
    {
        GraphicTranform.gameObject.SetActive(visable);
    }

    public void ResetZOrder()
    {
        // Only the graphic child's local z changes, and the root transform stays where it is.
        SetZPosition(2);
    }

    public virtual void StopMovement()
    {
    }

    public virtual void ResumeMovement()
    {
    }

    public void ResetOffsetPosition()
    {
        SetXYPosition(Vector3.zero);
        ResetZOrder();
    }

    public virtual void DetachFromFloor()
    {
        // SetParent with one argument keeps the world position, so the boss stays put when it is
        // detached.
        transform.SetParent(null);
        Floor = null;
    }

    public virtual void AttachToFloor(FloorInfo floor)
    {
        transform.SetParent(floor.transform);

        // Snaps the root onto the floor's origin; the body's on-screen placement comes from the
        // graphic child's local offsets.
        transform.localPosition = Vector3.zero;
        Floor = floor;
    }

    protected void SetMainBodyPosition(IOccupiable cell)
    {
        transform.position = cell.transform.position;
    }

    public void SetZPosition(float value)
    {
        Vector3 pos = GraphicTranform.localPosition;
        pos.z = value;
        GraphicTranform.localPosition = pos;
    }

    public void SetXYPosition(Vector3 value)
    {
        // Keeps the current z so that an XY offset does not undo the z order set by SetZPosition.
        value.z = GraphicTranform.localPosition.z;
        GraphicTranform.localPosition = value;
    }

    public FloorInfo Floor
    {
        get;
        set;
    }

    public bool BlockGridTrace { get { return true; } }

    public virtual IOccupiable DominateSpace
    {
        get { return null; }
    }

    public List<IOccupiable> OccupiedSpaces
    {
        get;
        set;
    }

    public Inventory Inventory { get { return null; } }

    public ActorStatus[] Statuses
    {
        get
        {
            // Queried fresh on every access, so a status added or removed as a component counts at
            // once.
            return GetComponents<ActorStatus>();
        }
    }

    private void Awake()
    {
        // The list is created in Awake so that Enter and Leave work even if they run before Start.
        OccupiedSpaces = new List<IOccupiable>();
        CurrentBoss = this;
    }

    protected void StartBossMusic(float fadeTime = 1f)
    {
        Singleton<MusicController>.Instance.Play(BossMusicClip, fadeTime);
    }

    protected virtual void Start()
    {
        // A Health component must sit on the same GameObject, and it is pointed back at this
        // actor.
        Health = GetComponent<Health>();
        Health.Actor = this;

        this.SkeletonAnimator = GetComponentInChildren<Spine.Unity.SkeletonAnimator>();
        _ParticleEmitters = GetComponentsInChildren<ParticleSpawnRandomizer>();

        // Throws if Floor was not assigned, for example through AttachToFloor, before Start runs.
        _FloorPairingData = Floor.SeedInfo.FloorParingData;
    }

    protected virtual void ChangeSkin(string skinName)
    {
        // Resetting the slots to setup pose makes the new skin's attachments appear straight away.
        SkeletonAnimator.skeleton.SetSkin(skinName);
        SkeletonAnimator.skeleton.SetSlotsToSetupPose();
    }

    #region Health Bar

    public void SpawnHealthBar()
    {
        Healthbar = Singleton<PlayingUiController>.Instance.PlayerUiCanvas.SpawnBossHeathBarSequence(HealthBarPrefab);
        // Requires Start to have run, because Health is only fetched there.
        Healthbar.Init(Health);
    }

    public void FizzleBossHealthBar()
    {
        Singleton<PlayingUiController>.Instance.PlayerUiCanvas.FizzleBossHealthBar();
    }

    public float GetCurrentHealthPercent()
    {
        return Health.HealthPoints.percentage;
    }

    #endregion Health Bar

    protected virtual void OnDestroy()
    {
        // Called unconditionally, even if SpawnHealthBar never ran.
        FizzleBossHealthBar();
        CurrentBoss = null;
    }

    public void AnotherActorEnteredTile(IGridActor otherActor)
    {
    }

    public virtual IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None,
        DamageType damageType = DamageType.Normal)
    {
        // Poison against an immune boss shows yellow "Immune" text, deals no damage and raises no
        // event.
        if (damageType == DamageType.Poison && ImmuneToPoison)
        {
            ScrollingCombatText.Spawn(GraphicTranform.position + DamageNumbersSpawnOffset, "Immune",
                Singleton<GameInfo>.Instance.DamageNumberScrollDuration,
                Singleton<GameInfo>.Instance.GameStatsData.Yellow, Ease.OutBack);

            yield break;
        }

        m_DamageToBeTaken += amount;

        // Only the first hit in a window waits. With hits of 3 and 4 within 0.1 s, the second
        // applies its 4 at once, then after the wait a single "7" is shown and the first hit's 3
        // is applied.
        if (!m_RecentlyDamaged)
            yield return AggregateDamageDisplayNumbers();

        Logger.Debug($"{gameObject.name} body hit!");

        OnDamageTaken(amount, source, damageType);
    }

    private IEnumerator AggregateDamageDisplayNumbers()
    {
        m_RecentlyDamaged = true;

        yield return new WaitForSeconds(m_DamageAggregationTime);

        // Unity's overloaded null check: if the boss was destroyed during the wait, no number is
        // spawned.
        if (this == null)
            yield break;

        ScrollingCombatText.Spawn(ActorPosition + DamageNumbersSpawnOffset,
            m_DamageToBeTaken.ToString(), Singleton<GameInfo>.Instance.DamageNumberScrollDuration,
            Singleton<GameInfo>.Instance.GameStatsData.Pink, Ease.OutBack);

        m_DamageToBeTaken = 0;
        m_RecentlyDamaged = false;
    }

    protected void BlinkBody(Color color, int numberOfBlinks)
    {
        if (AnimationCtrl != null)
        {
            AnimationCtrl.Blink(color, numberOfBlinks);
        }
    }

    public virtual void OnDamageTaken(int amount, object source, DamageType damageType)
    {
        // Health is reduced first, then the hit effects play, and then listeners get the raw
        // amount.
        Health.TakeDamage(amount, source);

        PlayOnDamagedEffects();

        if (OnActorDamagedEvent != null)
        {
            OnActorDamagedEvent(this, amount);
        }
    }

    protected virtual void PlayOnDamagedEffects()
    {
        if (AnimationCtrl != null)
        {
            AnimationCtrl.SetTrigger("GetHit", false);
        }

        BlinkBody(OnHitFlashColor, OnHitFlashCount);
        CameraShake.Play(OnHitCameraShakeDuration, OnHitCameraShakeStrength);
    }

    public IEnumerator ApplyKnockback(Direction direction, int amount, KnockbackType knockbackType, float duration,
        int stunDuration = 2)
    {
        yield break;
    }

    public bool CanShareTile()
    {
        return false;
    }

    public IOccupiable GetSpaceByTag(string tag)
    {
        return Floor.GetSpaceByTag(tag);
    }

    public IOccupiable[] GetSpacesByTag(string tag)
    {
        return Floor.GetSpacesWithTag(tag);
    }

    public void Enter(IOccupiable space, bool triggerEvents)
    {
        // Duplicates are kept out of the list, but the space is still told about every Enter call.
        if (!OccupiedSpaces.Contains(space))
            OccupiedSpaces.Add(space);

        space.Enter(this, triggerEvents);
    }

    public void Enter(IEnumerable<IOccupiable> spaces, bool triggerEvents)
    {
        foreach (IOccupiable space in spaces)
            Enter(space, triggerEvents);
    }

    public void Leave(IOccupiable tile, bool triggerEvents)
    {
        if (tile == null)
            return;

        // The space is notified before the list changes, even when the tile was never recorded as
        // occupied.
        tile.Leave(this, triggerEvents);

        if (OccupiedSpaces.Contains(tile))
            OccupiedSpaces.Remove(tile);
    }

    public void Leave(IEnumerable<IOccupiable> spaces, bool triggerEvents)
    {
        // Works on a copy, so spaces may be OccupiedSpaces itself without altering a list that is
        // being enumerated; the copy then replaces the list.
        var tmp = new List<IOccupiable>(OccupiedSpaces);

        foreach (IOccupiable space in spaces)
        {
            space.Leave(this, triggerEvents);
            tmp.SafeRemove(space);
        }

        OccupiedSpaces = tmp;
    }

    public void LeaveAll(bool triggerEvents)
    {
        // Iterates a snapshot because each Leave call removes from OccupiedSpaces.
        foreach (IOccupiable space in new List<IOccupiable>(OccupiedSpaces))
            Leave(space, triggerEvents);
    }

    protected IEnumerator IntroSequence(int numberOfSteps, float duration)
    {
        // Shows the body, starts the intro animation and then fades in over the given steps.
        SetVisable(true);
        AnimationCtrl.SetTrigger("Intro");
        yield return Fade(numberOfSteps, duration, true, true);
    }

    public IEnumerator Fade(int numberOfSteps, float duration, bool fadeIn = true, bool allGraphicElements = true)
    {
        // Sets numberOfSteps + 1 alpha values, each followed by a wait; 4 steps over 2 s gives 0,
        // .25, .5, .75 and 1, about 0.5 s apart, so the whole fade takes roughly 2.5 s.
        // numberOfSteps must be positive.
        float stepDuration = duration / numberOfSteps;
        float stepAmount = 1 / (float)numberOfSteps;
        int stepNumber = 0;

        while (stepNumber <= numberOfSteps)
        {
            float alpha = stepNumber * stepAmount;

            if (!fadeIn)
            {
                alpha = 1f - alpha;
            }
            Fade(alpha, allGraphicElements);

            yield return new WaitForSeconds(stepDuration);

            ++stepNumber;
        }
    }

    protected virtual void Fade(float value, bool allGraphicElements)
    {
        // A value of 0 turns the skeleton black and 1 turns it white, while other elements blend
        // from black toward their own DefaultColor.
        Color start = Color.white;
        Color end = Color.black;

        if (allGraphicElements)
        {
            foreach (IColorable element in _GraphicElements)
            {
                if (element != null)
                    element.SetColor(Color.Lerp(end, element.DefaultColor, value));
            }
        }

        SetColor(Color.Lerp(end, start, value));
    }

    public void SetColor(Color color)
    {
        SkeletonAnimator.Skeleton.SetColor(color);
    }

    public virtual void Death(object source)
    {
        // Listeners hear about the death before the floor is cleared.
        if (OnActorDieing != null)
            OnActorDieing(this);

        ClearFloor();
    }

    public virtual void ClearFloor()
    {
        // Kills every floor enemy with no source, strips all statuses from non-null tiles and
        // kills every creep tumor under the floor.
        foreach (GridEnemyController enemy in Floor.Enemies)
            enemy.Death(null);

        foreach (TileBase tile in Floor.Tiles)
        {
            if (tile == null)
                continue;

            foreach (var tileStatus in tile.Statuses())
                tileStatus.RemoveStatus();
        }

        foreach (var tumor in Floor.GetComponentsInChildren<CreepTumor>())
            tumor.Death(this);
    }

    protected void SetParticleEmittersActive(bool active)
    {
        foreach (ParticleSpawnRandomizer emitter in _ParticleEmitters)
            emitter.SetActive(active);
    }

    public virtual void OnOccupiedSpaceTargeted()
    {
    }

    public virtual void OnOccupiedSpaceUnTargeted()
    {
    }

    public virtual bool ShouldIgnoreTrapEffect(Trap trap)
    {
        return false;
    }

    protected IEnumerator PostBossEndSequence()
    {
        // Returns the camera to play, holds, reveals hidden tiles, starts the post-boss music,
        // waits for the reward pickup to land and then destroys the boss, which also clears
        // CurrentBoss via OnDestroy.
        CameraStateController.Instance.SetState(CameraStateType.Playing);

        yield return new WaitForSeconds(DeathHoldWaitTime);

        yield return Floor.RevealHiddenTiles();
        PostBossMusicFade();
        yield return SpawnPostBossPickup();

        Destroy(this.gameObject);
    }

    protected IEnumerator DropPickupsSequence(float duration)
    {
        // The drop duration is split evenly; 7 health and 2 armor over 4.5 s gives one drop every
        // 0.5 s.
        float timeBetweenDrops = duration / (HealthPickupsToDrop + ArmorPickupToDrop);

        // Takes enterable tiles, leaves out the reward pickup's landing tile, then picks one
        // random tile per pickup.
        List<TileBase> tiles = Floor.Tiles.Where(t => t.CanMoveInto(Direction.None, true, false)).ToList();
        tiles.SafeRemove(GetPostBossPickupLandingTile());
        tiles = tiles.PickRandom(HealthPickupsToDrop + ArmorPickupToDrop);

        // A pool holding exactly the configured number of each type; drawing from it and removing
        // what is drawn keeps the totals, with only the order random.
        List<PickupItemType> types = new List<PickupItemType>();

        for (int i = 0; i < HealthPickupsToDrop; ++i)
        {
            types.Add(PickupItemType.Health);
        }

        for (int i = 0; i < ArmorPickupToDrop; ++i)
        {
            types.Add(PickupItemType.Armor);
        }

        for (int i = 0; i < tiles.Count; i++)
        {
            PickupItemType nextType = types.PickRandom();

            yield return new WaitForSeconds(timeBetweenDrops);
            // Each pickup is started from the boss's position without waiting, so their flights
            // overlap.
            StartCoroutine(Singleton<ActorFactory>.Instance.SpawnPickup(nextType, tiles[i], ActorPosition));
            types.Remove(nextType);
        }
    }

    protected virtual GameObject GetPostBossPickupPrefab()
    {
        // If the next cellblock is already unlocked, a CheatDeath pickup is given instead of the
        // cellblock key.
        CellBlock nextCellblock = Singleton<CellBlockController>.Instance.GetNextCellBlock();

        if (Singleton<ProgressController>.Instance.IsCellblockUnlocked(nextCellblock.CellBlockType))
        {
            return Singleton<ActorFactory>.Instance.GetPickupData(PickupItemType.CheatDeath).GridAsset;
        }

        return Singleton<ActorFactory>.Instance.CellblockKeyPickupPrefab.gameObject;
    }

    protected TileBase GetPostBossPickupLandingTile()
    {
        // The tagged space must be a TileBase, otherwise the cast throws.
        return (TileBase)Floor.GetSpaceByTag(PostBossPickupTileTag);
    }

    protected virtual IEnumerator SpawnPostBossPickup()
    {
        // Spawned at the boss plus an offset and parented to the floor; the camera follows it
        // through one jump onto the landing tile, and it is initialised on that tile only after it
        // lands.
        var pickupObj = Instantiate(GetPostBossPickupPrefab(), ActorPosition + PostBossPickupSpawnOffset,
            Quaternion.identity);
        pickupObj.AttachTo(Floor.gameObject);

        PickupBase pickup = pickupObj.GetComponent<PickupBase>();
        TileBase landingTile = GetPostBossPickupLandingTile();

        CameraStateController.Instance.StartFocusing(pickup.transform, Vector3.zero);

        yield return pickupObj.transform.DOJump(landingTile.StandPosition, PostBossPickupJumpPower, 1,
            PostBossPickupJumpDuration)
            .SetEase(PostBossPickupJumpEase)
            .WaitForCompletion();

        CameraStateController.Instance.StopFocusing(pickup.transform);

        pickup.Initialize(landingTile);
    }

    protected void PostBossMusicFade()
    {
        // Fades over PostBossMusicFadeDuration to the current cellblock's music unless a derived
        // class supplies another clip.
        Singleton<MusicController>.Instance.Play(GetPostBossMusicClip(), PostBossMusicFadeDuration);
    }

    protected virtual AudioClip GetPostBossMusicClip()
    {
        return Singleton<CellBlockAssetFactory>.Instance.GetCurrentCellblockAssets().MusicClip;
    }

    /// <summary>
    /// Explicit interface members hand back Unity's own transform and gameObject for this
    /// component.
    /// </summary>
    Transform IGridActor.transform
    {
        get
        {
            return transform;
        }
    }

    GameObject IGridActor.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
