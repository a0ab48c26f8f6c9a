/*
 * Runs a multi-tile boss through a fixed chain of states. Init readies the four abilities and
 * waits for the player to land. Introduction drops the boss from above onto the tagged starting
 * tiles with camera, sound and shockwave effects. MainPhase ticks a task tree that picks abilities
 * at random. Dying plays an escape sequence, and Escaping turns the vacated tiles into floor
 * portals and destroys the object. Handlers are bound by the MonsterLove State_Enter/Update/Exit
 * naming, so the names must match the enum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using MonsterLove.StateMachine;

public class WardenBossController : BlockBossController
{
    /// <summary>
    /// Floor pairing written into every portal status created on the boss's former tiles when it
    /// escapes.
    /// </summary>
    public FloorPairingData LichFloorPlan;
    [Header("Intro Sequence")]
    public int StartinHeight = 200;
    public float DelayBeforeCameraPan = 1f;
    public float DelayAfterCameraPan = 1f;
    public float FallDuration = 2f;
    public float StreakEffectPlayDuration = 0.5f;
    public float ShockwaveDelay = 0.1f;
    public float DyingMusicFadeTime = 3f;
    public float StandingIdleWaitTime = 1f;
    public float PortalCastTime = 1f;

    Task _MainPhaseBehavior;
    StateMachine<State> _StateCtrl;
    public string StartingPosTag;
    public Transform StandingGraphic;
    public Transform SittingGraphic;
    SpineAnimationController _StandingAnimationCtrl;


    [Header("Abilities")]
    public WardenChairMove MoveAbility;
    public WardenFireball FireballAbility;
    public WardenSummon SummonAbility;
    public WardenZap ZapAbility;

    public Ease FallEase;

    public AnimationClip IntroCameraAnimation;
    public ShockwaveData IntroLandShockwaveData;
    public ScreenEffectData IntroLandScreenEffect;

    [Header("Dying Sequence")]
    public EffectFactory.Effect ChairExplosionEffect;
    public EffectFactory.Effect BigPortalEffect;
    public EffectFactory.Effect BigPortalActivateEffect;
    /// <summary>
    /// Snapshot of OccupiedSpaces taken at the start of Dying; Escaping reads it after Leave has
    /// been called on those spaces.
    /// </summary>
    List<IOccupiable> _DeathSpaces;

    protected override void Start()
    {
        base.Start();
        _StandingAnimationCtrl = StandingGraphic.GetComponent<SpineAnimationController>();

        _StateCtrl = StateMachine<State>.Initialize(this);
        _StateCtrl.ChangeState(State.Init);
    }

    public override bool IsDieing()
    {
        // The boss counts as dying only once Escaping is current or pending, so during the whole
        // Dying sequence IsDieing still returns false.
        return _StateCtrl.IsOrWillBeState(State.Escaping);
    }

    public void SetStanding(bool standing)
    {
        // Exactly one graphic is active: the sitting one for false, the standing one for true.
        SittingGraphic.gameObject.SetActive(!standing);
        StandingGraphic.gameObject.SetActive(standing);
    }

    public override void OnDamageTaken(int amount, object source, DamageType damageType)
    {
        AudioHelper.PlaySfx(Sfx.HitStone);
        base.OnDamageTaken(amount, source, damageType);
    }


    Task Move()
    {
        return new ExecuteBossAbility<BossAbility>(MoveAbility);
    }

    Task Fireball()
    {
        return new ExecuteBossAbility<BossAbility>(FireballAbility);
    }

    Task Summon()
    {
        return new ExecuteBossAbility<BossAbility>(SummonAbility);
    }

    Task Zap()
    {
        return new ExecuteBossAbility<BossAbility>(ZapAbility);
    }

    #region Death

    public override void Death(object source)
    {
        base.Death(source);
        _StateCtrl.ChangeState(State.Dying);
    }

    #endregion

    #region Init

    /// <summary>
    /// Builds the main-phase tree and initializes every ability before any state can tick them,
    /// then keeps the standing graphic off and waits for the player to land before the intro
    /// begins.
    /// </summary>
    IEnumerator Init_Enter()
    {
        // Setup main logic
        MainPhase_Init();

        //Init Abilities
        MoveAbility.Initialize(this);
        SummonAbility.Initialize(this);
        FireballAbility.Initialize(this);
        ZapAbility.Initialize(this);

        StandingGraphic.gameObject.SetActive(false);
        SetVisable(false);
        yield return new WaitUntilPlayerLanded();

        _StateCtrl.ChangeState(State.Introduction);
    }

    IOccupiable SetStartingPosition()
    {
        // Uses the front-most tagged tile as the anchor, faces the player from it, lifts the
        // graphic StartinHeight above it and occupies every tagged tile at once; the anchor is
        // returned so the fall can target it.
        List<IOccupiable> startingTiles = Floor.Grid.GetSpacesWithTag(StartingPosTag).ToList();
        var rootSpace = startingTiles.GetFrontMostSpace();
        Direction dirToPlayer = rootSpace.GetDirectionTowards(WorldBlackBoard.PlayerSpace.Value);
        AnimationCtrl.SetDirection(dirToPlayer);

        GraphicTranform.position = rootSpace.StandPosition + new Vector3(0, StartinHeight);

        Enter(startingTiles, true);
        return rootSpace;
    }

    #endregion

    #region Entering

    IEnumerator Introduction_Enter()
    {
        var rootSpace = SetStartingPosition();
        
        SetVisable(true);
        SetStanding(false);

        // Player movement stays locked for the whole intro and is released in Introduction_Exit
        // when the state changes to MainPhase.
        GameInfo.Player.MovementDisabled = true;
        yield return new WaitForSeconds(DelayBeforeCameraPan);

        StartCoroutine(CameraStateController.Instance.PlayAnimatedCameraSquence(IntroCameraAnimation, WorldBlackBoard.Player.Value.transform.position));
        Singleton<FallStreakEffect>.Instance.Play();

        // The looping fall sound starts silent and fades up to master SFX volume over the pan
        // delay plus fall duration; with defaults 1 + 2 = 3 seconds, it peaks about when the boss
        // lands.
        var fallingSfx = AudioHelper.PlaySfx(GameInfo.SfxLibrary.FallingLoop, true, 1f, 1f, true);
        fallingSfx.volume = 0;
        fallingSfx.DOFade(Singleton<AudioController>.Instance.MasterSfxVolume, DelayAfterCameraPan + FallDuration);

        yield return new WaitForSeconds(DelayAfterCameraPan);
        StartBossMusic();

        // Waits for the tween, so the impact effects below fire only after the graphic reaches the
        // anchor tile.
        yield return GraphicTranform.DOMove(rootSpace.StandPosition, FallDuration).SetEase(FallEase).WaitForCompletion();
        Singleton<FallStreakEffect>.Instance.Stop();

        SpawnHealthBar();
        yield return IntroLandScreenEffect.PlayDelay(ShockwaveDelay);
        AudioHelper.PlaySfx(Sfx.ImpactHeavy);

        if (fallingSfx != null)
           fallingSfx.Stop();

        Singleton<EffectFactory>.Instance.TileImpact_Big_2x2.Spawn(GraphicTranform.position);
        yield return IntroLandShockwaveData.PlayDelay(ShockwaveDelay, OccupiedSpaces);

        yield return new WaitForSeconds(2f); 

        _StateCtrl.ChangeState(State.MainPhase);
    }

    void Introduction_Exit()
    {
        GameInfo.Player.MovementDisabled = false;
    }

    #endregion
    #region MainPhase

    void MainPhase_Init()
    {
        // Waits one turn, then repeats a random pick among the four abilities forever;
        // endOnFailure is false, so a failing child does not end the repeater.
        _MainPhaseBehavior = new Sequencer(
            new WaitTurns(1),
            new Repeater(
              new RandomBossAbilitySelector<BossAbility>(
                  MoveAbility, ZapAbility, FireballAbility, SummonAbility))
            { repeatForever = true, endOnFailure = false });
    }

    void MainPhase_Enter()
    {

    }

    void MainPhase_Update()
    {
        _MainPhaseBehavior.Update();
    }

    #endregion

    #region Dieing

    IEnumerator Dying_Enter()
    {
        // Death!!!
        Attackable = false;
        // Stored before Leave runs, because Escaping_Enter needs the tiles the boss stood on.
        _DeathSpaces = OccupiedSpaces;
        Singleton<MusicController>.Instance.FadeAwayCurrent(BossDyingMusicFadeTime);
        var explosionEffectInstance = DyingExplosionEffect.Spawn(GraphicTranform.position, GraphicTranform);
        AnimationCtrl.SetTrigger(DeathAnimationTrigger);

        yield return new WaitForSeconds(DyingHoldDuration);
        explosionEffectInstance.Fizzle();
        ChairExplosionEffect.Spawn(GraphicTranform.position);
        AudioHelper.PlaySfx(Sfx.DebrisBreak);

        yield return new WaitForSeconds(0.1f);

        // Wait a minute
        // What's in the chair?
        SetStanding(true);
        yield return new WaitForSeconds(StandingIdleWaitTime);

        // The cast trigger goes to the standing graphic's own SpineAnimationController, not to
        // AnimationCtrl, since that graphic is separate.
        _StandingAnimationCtrl.SetTrigger("cast");
        yield return new WaitForSeconds(PortalCastTime);

        // Ohh Fancy....
        AudioHelper.PlaySfx(Sfx.PlayerTeleport);
        BigPortalActivateEffect.Spawn(GraphicTranform.position);
        SetVisable(false);
        // Releases the tiles before switching state; _DeathSpaces still holds them for Escaping.
        Leave(OccupiedSpaces, true);
        _StateCtrl.ChangeState(State.Escaping);

    }

    void Escaping_Enter()
    {
        // Only spaces that are TileBase get a portal status. It lasts forever, has its own visual
        // disabled and points at LichFloorPlan, and one BigPortalEffect is spawned on the
        // front-most tile instead.
        foreach(var space in _DeathSpaces)
        {
            if(space is TileBase)
            {
                FloorPortalTileStatus statusInstance = ((TileBase)space).ApplyTileStatus<FloorPortalTileStatus>(this.gameObject, StatusDurationType.Forever);
                statusInstance.DisableVisual = true;
                statusInstance.FloorPairing = LichFloorPlan;
            }
        }

        var rootSpace = _DeathSpaces.GetFrontMostSpace();
        BigPortalEffect.Spawn(rootSpace.StandPosition).AttachTo(rootSpace.gameObject);

        // Destroyed last, after the portal setup has read _DeathSpaces.
        Destroy(gameObject);
    }
    #endregion
    public enum State
    {
        Init,
        Introduction,
        MainPhase,
        Dying,
        Escaping
    }
}
