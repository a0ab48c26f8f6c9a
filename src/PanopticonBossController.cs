/*
 * Runs a multi-phase grid boss as a MonsterLove state machine, whose Enter, Update and Exit
 * methods are matched to states by name. Start enters Init, which hides the body, initializes the
 * summon, gaze, gas and surface abilities with this boss and places it on the tagged spawn space;
 * Introduction then waits for the player to land. Each phase copies its BossPhasesAbilitySettings
 * into the abilities on entry, builds a behavior tree and ticks it every frame, and the trees call
 * ChangeState to move on. Phase1 leads to MainBodyReveal once no summoned eyestalks remain, the
 * reveal leads to Phase2, and Phase3 and Phase4 follow as health drops to their thresholds. Phase4
 * also breaks the glass dome, and Death or KillBoss leads through Dying to Dead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MonsterLove.StateMachine;
using UnityEngine;

public class PanopticonBossController : BlockBossController
{
    public enum BossState
    {
        Init,
        Introduction,
        MainBodyReveal,
        Phase1,
        Phase2,
        /// <summary>
        /// Values are explicit: PhaseTransition is 10 and Phase3 is 5. The members after Phase3
        /// continue from it, so Phase4 is 6, Dying 7, Dead 8 and Hidden 9, and no two members share
        /// a value.
        /// </summary>
        PhaseTransition = 10,
        Phase3 = 5,
        Phase4,
        Dying,
        Dead,
        Hidden
    }

    /// <summary>
    /// Holds inspector values for one phase; UpdateAbilitySettings copies them onto the abilities
    /// when that phase starts.
    /// </summary>
    [Serializable]
    public class BossPhasesAbilitySettings
    {
        [Header("Eye Stalks")]
        public int EyeStalkSpawnLimit;
        public int EyestalkPerSpawn;
        public int EyeStalkCooldown;

        [Header("Major Gaze")]
        public int MajorGazeCooldown;

        [Header("Gas")]
        public int GasCooldown;
    }

    /// <summary>
    /// Passed to the SetOccupied step in Submerge.
    /// </summary>
    public NodeParameter<List<IOccupiable>> BodyOccupiedSpaces = new NodeParameter<List<IOccupiable>>();

    private NodeParameter<string> _MainBodyTag = new NodeParameter<string>();

    private List<GameObject> SpawnedGasEffects = new List<GameObject>();

    public EffectFactory.Effect BreakingGlassEffect;
    public EffectFactory.Effect TentacleGasEffect;
    public EffectFactory.Effect OnHitBubbleEffect;
    private GameObject IdleBubbleEffectInstance;
    public EffectFactory.Effect IdleBubbleEffect;

    public bool SkipFirstPhase;
    public ActorAnimationController[] Tentacles;

    /// <summary>
    /// Changed only by BreakGlass. While it is false, ApplyDamage spawns the bubble hit effect on
    /// the dome.
    /// </summary>
    public bool GlassBroken = false;

    public string MainBodyTagName;
    private StateMachine<BossState> stateCtrl;

    public Transform GlassDomeTransform;
    public List<EffectFactory.Effect> BattleDamageEffects;
    public float GlassBreaking_TimeBetweenCracks = 1;
    public float GlassBreaking_PostCracks_Time = .5f;
    private List<GameObject> _SpawnedBattleDamageEffects = new List<GameObject>();
    /// <summary>
    /// Set in Init_Enter from the spawn tag and returned as DominateSpace; it is null until Init
    /// runs.
    /// </summary>
    private IOccupiable _BossCenter;

    [Header("Glass breaking sequence")]
    public ShockwaveData GlassShatterShockData;
    public ScreenEffectData GlassCrackEffect;
    public ScreenEffectData GlassAboutToShatterEffect;
    public ScreenEffectData GlassShatterEffect;


    public SummonEyeStalks SummonEyestalksAbility;
    public MajorGaze MajorGazeAbility;
    public PanopticonGas GasAbility;
    public PanopticonSurface SurfaceAbility;

    [Header("Phase 1")]
    public BossPhasesAbilitySettings Phase1AbilitySettings;
    private Task _Phase_1_Behavior;


    [Header("Phase 2")]
    public BossPhasesAbilitySettings Phase2AbilitySettings;
    private Task _Phase_2_Behavior;
    private Task _Phase_3_Behavior;

    [Header("Phase 3")]
    public int Phase3TransitionHealth = 20;
    public BossPhasesAbilitySettings Phase3AbilitySettings;

    private Task _Phase_4_Behavior;

    [Header("Phase 4")]
    public int Phase4TransitionHealth = 20;
    public BossPhasesAbilitySettings Phase4AbilitySettings;


    [Header("Reveal Sequence")]
    public float RevealDuration = 3f;
    public AnimationClip RevealCameraAnimation;
    private Task _RevealBehavior;

    [Header("Death Sequence")]
    public int FadeOutSteps = 4;


    #region Unity Callbacks

    public override IOccupiable DominateSpace
    {
        get { return _BossCenter; }
    }

    protected override void Start()
    {
        base.Start();

        stateCtrl = StateMachine<BossState>.Initialize(this);
        stateCtrl.ChangeState(BossState.Init);
    }

    #endregion

    public override void Death(object source)
    {
        base.Death(source);
        // base.Death runs before the switch to Dying, whose entry coroutine plays the whole death
        // sequence.
        stateCtrl.ChangeState(BossState.Dying);
    }

    public override bool IsDieing()
    {
        // True once Dying is the current state or a change to it is pending.
        return stateCtrl.IsOrWillBeState(BossState.Dying);
    }

    protected override void PlayOnDamagedEffects()
    {
        AudioHelper.PlaySfx(Sfx.PlayerHitFlesh);
        base.PlayOnDamagedEffects();
        foreach (var tentacle in Tentacles)
        {
            tentacle.SetTrigger("GetHit");
            // Every tentacle gets the hit trigger and the same blink as the body.
            tentacle.Blink(OnHitFlashColor, OnHitFlashCount);
        }
    }

    public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
    {
        if (damageType == DamageType.Gaze)
        {
            // Gaze damage is ignored outright, so it neither spawns the bubble effect nor reaches
            // base damage.
            yield break;
        }

        if (!GlassBroken)
        {
            // Until the dome breaks, each hit spawns a bubble effect parented to the dome.
            OnHitBubbleEffect.Spawn(GlassDomeTransform.position, GlassDomeTransform);
        }

        yield return base.ApplyDamage(amount, source, direction, damageType);
    }

    #region Boss Functions

    /// Plays a multi-step glass breaking sequence,
    /// floor ground based traps react to the glass breaking
    public IEnumerator BreakGlass()
    {

        // Resets to the unbroken state and solid skin first, so GlassBroken stays false for the
        // whole crack sequence.
        GlassBroken = false;
        AnimationCtrl.SetSkin("solid");

        // Sfx.GlassBreaking is indexed once per crack effect, so it needs at least as many entries
        // as BattleDamageEffects.
        var sfxIndex = 0;
        // spawn the damage effects, on top of the large glass state
        foreach (var individualBreakageEffect in BattleDamageEffects)
        {
            GlassCrackEffect.Play();
            // AddIfUnique stores each spawned crack instance once, so the cleanup below fizzles
            // each one once.
            _SpawnedBattleDamageEffects.AddIfUnique(individualBreakageEffect.Spawn(GlassDomeTransform.position, GlassDomeTransform));
            AudioHelper.PlaySfx(Sfx.GlassBreaking[sfxIndex++]);
            // Cracks appear one per interval. For example, three effects at the default 1 s take 3
            // s, and the 0.5 s post-crack wait follows before the shatter.
            yield return new WaitForSeconds(GlassBreaking_TimeBetweenCracks);
        }

        GlassAboutToShatterEffect.Play();
        // The idle bubble instance is created in Init_Enter, so this sequence needs Init to have
        // run.
        IdleBubbleEffectInstance.Fizzle();

        // buildup to the shatter
        yield return new WaitForSeconds(GlassBreaking_PostCracks_Time);
        // shatter it

        GlassShatterShockData.Play(OccupiedSpaces);

        GlassShatterEffect.Play();
        AudioHelper.PlaySfx(Sfx.GlassShattering);
        BreakingGlassEffect.Spawn(ActorPosition, GraphicTranform);


        // The flag and the broken skin change only after the shatter effects have started.
        GlassBroken = true;
        AnimationCtrl.SetSkin("broken");

        // remove the pre fractured pieces of glass
        foreach (var eft in _SpawnedBattleDamageEffects)
        {
            // The crack overlays are fizzled and the list is cleared, so a later BreakGlass starts
            // with none.
            eft.Fizzle();
        }
        _SpawnedBattleDamageEffects.Clear();
    }

    public void SpawnGas(Vector3 position)
    {
        // Each spawned gas instance is kept so DespawnGas can fizzle it during the death sequence.
        SpawnedGasEffects.AddIfUnique(TentacleGasEffect.Spawn(position));
    }

    private void DespawnGas()
    {
        foreach (var e in SpawnedGasEffects)
        {
            e.Fizzle();
        }
    }

    #endregion

    #region Boss Abilities

    // ability begavior
    private Task SummonEyeStalks()
    {
        // With continueOnFail false, a failed ability fails the whole task, so RunFirstSuccess in
        // the phase trees moves on to the next ability.
        return new Sequencer(
                new ExecuteBossAbility<BossAbility>(SummonEyestalksAbility)
            )
        { continueOnFail = false };
    }

    private Task GazeAttack()
    {
        return new Sequencer(
                new ExecuteBossAbility<BossAbility>(MajorGazeAbility)
            )
        { continueOnFail = false };
    }

    public Task GasAttack()
    {
        return new Sequencer(
                new ExecuteBossAbility<BossAbility>(GasAbility)
            )
        { continueOnFail = false };
    }

    private Task Submerge()
    {
        // Hides the boss first; the occupancy step runs only if that step succeeds.
        return new Sequencer(
            new PerformAction(() => SetVisable(false)),
            new SetOccupied(this, false, true, BodyOccupiedSpaces)
        )
        { continueOnFail = false };
    }


    private Task LookAtPlayer()
    {
        return new PerformAction(() =>
        {
            // The gaze ability reports each direction in which it finds the player. When there are
            // several, one is picked at random on each call.
            var ds = MajorGazeAbility.GetDirectionsActorIsIn(WorldBlackBoard.Player.Value);
            FacingDirection = ds.PickRandom();
        });
    }

    // end ability behavior

    /// Turns off the sprites for the boss, sets the graphics gameobject to the proper lcoation
    private IEnumerator Init_Enter()
    {
        // Hidden first so nothing shows before the abilities and the position are set up.
        SetVisable(false);

        SummonEyestalksAbility.Initialize(this);
        MajorGazeAbility.Initialize(this);
        GasAbility.Initialize(this);
        SurfaceAbility.Initialize(this);
        // The center space must be found before SetMainBodyPosition runs and before anything reads
        // DominateSpace.
        _BossCenter = GetSpaceByTag(BossSpawnLocationTag);
        SetMainBodyPosition(_BossCenter);

        IdleBubbleEffectInstance = IdleBubbleEffect.Spawn(GlassDomeTransform.position, GlassDomeTransform);
        yield return new WaitForSeconds(.5f);

        stateCtrl.ChangeState(BossState.Introduction);
    }

    private IEnumerator Introduction_Enter()
    {
        // Phase 1 does not start until the player has landed.
        yield return new WaitUntilPlayerLanded();

        stateCtrl.ChangeState(BossState.Phase1);
    }

    private void UpdateAbilitySettings(BossPhasesAbilitySettings settings)
    {
        // Every field is copied, so each phase fully replaces the previous phase's cooldowns and
        // eyestalk limits.
        SummonEyestalksAbility.EyeStalkSpawnLimit = settings.EyeStalkSpawnLimit;
        SummonEyestalksAbility.EyeStalksPerSummon = settings.EyestalkPerSpawn;
        SummonEyestalksAbility.AbiltyCooldown.CooldownTime = settings.EyeStalkCooldown;

        MajorGazeAbility.AbiltyCooldown.CooldownTime = settings.MajorGazeCooldown;

        GasAbility.AbiltyCooldown.CooldownTime = settings.GasCooldown;
    }

    public void RevealBoss()
    {
        // These public entry points let other code force the reveal or the death. KillBoss goes to
        // Dying without calling base.Death.
        stateCtrl.ChangeState(BossState.MainBodyReveal);
    }

    public void KillBoss()
    {
        stateCtrl.ChangeState(BossState.Dying);
    }

    /// Phase 1 slowly repositions the eyestalks through a repeated but limited amount
    /// of times.  Once those spawned eyestalks have been cleared, the boss pops up for a fight
    private void Phase1_Enter()
    {
        // SkipFirstPhase jumps straight to the reveal without applying the Phase 1 settings or
        // summoning any stalks.
        if (SkipFirstPhase)
        {
            stateCtrl.ChangeState(BossState.MainBodyReveal);
            return;
        }

        UpdateAbilitySettings(Phase1AbilitySettings);

        // Summons once, waits a turn, then checks on every following turn whether all summoned
        // stalks are gone.
        _Phase_1_Behavior = new Sequencer(
            SummonEyeStalks(),
            new WaitTurns(1),
            new Repeater(
                new WaitTurns(1),
                new IfTrue(ShouldLeave_Phase1)
                {
                    TrueTask = new PerformAction(() => stateCtrl.ChangeState(BossState.MainBodyReveal))
                })
            {
                repeatForever = true
            }
        );
    }

    private void Phase1_Update()
    {
        _Phase_1_Behavior.Update();
    }

    private bool ShouldLeave_Phase1()
    {
        // An empty SummonedEyeStalks array ends Phase 1.
        return SummonEyestalksAbility.SummonedEyeStalks.Length == 0;
    }

    /// Lots of short major gazes and gases. 
    /// This phase last till a certian amount of health is lost.
    private void Phase2_Enter()
    {
        UpdateAbilitySettings(Phase2AbilitySettings);
        // Starts the music once. Then, each turn, the boss waits, faces the player, tries the
        // gaze, falls back to gas if the gaze fails, and checks the health threshold.
        _Phase_2_Behavior = new Sequencer(
            new PerformAction(() => StartBossMusic()),
            new Repeater(
                    new WaitTurns(1),
                    LookAtPlayer(),
                    new RunFirstSuccess(
                        GazeAttack(),
                        GasAttack()),
                    new IfTrue(ShouldLeave_Phase2)
                    {
                        TrueTask = new PerformAction(() => stateCtrl.ChangeState(BossState.Phase3))

                    })
            {
                repeatForever = true,
                endOnFailure = false
            }
        );
    }

    private void Phase2_Update()
    {
        _Phase_2_Behavior.Update();
    }

    private bool ShouldLeave_Phase2()
    {
        // Uses <=, so with Phase3TransitionHealth 20, health dropping to exactly 20 already moves
        // the boss on.
        return Health.HealthPoints.value <= Phase3TransitionHealth;
    }

    /// A combination of everything. 
    private void Phase3_Enter()
    {
        UpdateAbilitySettings(Phase3AbilitySettings);

        // Unlike Phase 2, this loop faces the player before waiting a turn, then tries summon,
        // gaze and gas in that order.
        _Phase_3_Behavior = new Sequencer(
                new Repeater(
                    LookAtPlayer(),
                    new WaitTurns(1),
                    new RunFirstSuccess(
                         this.SummonEyeStalks(),
                        GazeAttack(),
                        GasAttack()),
                    new IfTrue(ShouldLeave_Phase3)
                    {
                        TrueTask = new PerformAction(() => stateCtrl.ChangeState(BossState.Phase4))

                    })
                {
                    repeatForever = true,
                    endOnFailure = false
                }
            );
    }

    private void Phase3_Update()
    {
        _Phase_3_Behavior.Update();
    }

    private bool ShouldLeave_Phase3()
    {
        // Phase4TransitionHealth also defaults to 20. With both defaults, the health that ended
        // Phase 2 already passes this check, so Phase 3 ends after its first pass.
        return Health.HealthPoints.value <= Phase4TransitionHealth;
    }

    private IEnumerator Phase4_Enter()
    {
        UpdateAbilitySettings(Phase4AbilitySettings);

        // Same loop as Phase 3 but with no exit check, so the boss leaves Phase 4 only through
        // Dying. The tree is built before the glass sequence is awaited.
        _Phase_4_Behavior = new Sequencer(
             new Repeater(
                    LookAtPlayer(),
                    new WaitTurns(1),
                    new RunFirstSuccess(
                         this.SummonEyeStalks(),
                        GazeAttack(),
                        GasAttack())
                )
             {
                 repeatForever = true,
                 endOnFailure = false
             }
        );

        // GlassBroken becomes true only when this sequence reaches its end.
        yield return BreakGlass();
    }

    private void Phase4_Update()
    {
        _Phase_4_Behavior.Update();
    }

    /// The boss surfaces, for a short bit
    private void MainBodyReveal_Enter()
    {
        // The camera sequence runs as its own coroutine alongside the surfacing.
        StartCoroutine(CameraStateController.Instance.PlayAnimatedCameraSquence(RevealCameraAnimation, transform.position));
        // Runs the surface ability, then moves to Phase 2.
        _RevealBehavior = new Sequencer(
            new ExecuteBossAbility<BossAbility>(SurfaceAbility),
            new PerformAction(() => stateCtrl.ChangeState(BossState.Phase2))

        );
    }

    private void MainBodyReveal_Update()
    {
        _RevealBehavior.Update();
    }

    private void MainBodyReveal_Exit()
    {

    }

    private IEnumerator Dying_Enter()
    {

        // Stops the major gaze before anything else in the death sequence.
        MajorGazeAbility.Cancel();
        // Reports the MadBlocks cell block as completed to the progress controller.
        Singleton<ProgressController>.Instance.OnCellBlockCompleted(CellBlockType.MadBlocks);

        ClearFloor();
        Attackable = false;
        // After the floor is cleared, the boss stops being attackable and leaves all its spaces
        // with events on.
        Leave(OccupiedSpaces, true);
        // The camera sequence runs alongside. This coroutine waits for the dying animation before
        // fizzling the health bar and moving to Dead.
        StartCoroutine(BossDyingCameraSequence());
        yield return DyingAnimationSequence();

        FizzleBossHealthBar();
        stateCtrl.ChangeState(BossState.Dead);
    }

    private IEnumerator BossDyingCameraSequence()
    {
        // The music fades first. After the delay, the camera focuses on the boss graphic for the
        // hold time and then releases it.
        Singleton<MusicController>.Instance.FadeAwayCurrent(BossDyingMusicFadeTime);

        yield return new WaitForSeconds(BossDyingCameraDelay);

        CameraStateController.Instance.StartFocusing(GraphicTranform, CameraFocusOffset);

        yield return new WaitForSeconds(BossDyingCameraFocusHoldTime);

        CameraStateController.Instance.StopFocusing(GraphicTranform);
    }

    private void SubmergeTenticles()
    {
        foreach (var t in Tentacles)
        {
            t.SetBool("Surfaced", false);
        }
    }

    private IEnumerator DyingAnimationSequence()
    {
        BossDyingScreenEffectData.Play();
        AnimationCtrl.SetTrigger(DeathCrumbleTrigger);
        var explosionEffectInstance = DyingExplosionEffect.Spawn(GraphicTranform.position, GraphicTranform);
        yield return new WaitForSeconds(DyingHoldDuration);

        // Pickups drop in a separate coroutine while the crumble plays.
        StartCoroutine(DropPickupsSequence(DyingCrumbleDuration - 1));

        SubmergeTenticles();

        // Gas clouds spawned through SpawnGas are fizzled here.
        DespawnGas();

        AnimationCtrl.SetTrigger(DeathAnimationTrigger);
        explosionEffectInstance.Fizzle();
        yield return new WaitForSeconds(DeathTimeBeforeFadingStart);
        // The boss is hidden once the post-death wait ends, and Dying_Enter then continues.
        SetVisable(false);

    }

    private IEnumerator Dead_Enter()
    {
        // Dead only runs the post-boss end sequence.
        yield return PostBossEndSequence();
    }
    #endregion
}
