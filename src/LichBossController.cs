 /*
  * Runs a multi-phase boss encounter through a MonsterLove state machine that moves from Init
  * through Introduction and MainPhase, into TransitionPhase when health reaches the current
  * phase's threshold, and finally to Dying and Dead. During MainPhase a repeating behavior tree,
  * ticked each frame while the boss has a floor, checks for a phase change or a forced teleport,
  * waits one turn, then draws the next ability from a shuffled pool, teleporting when nothing
  * enabled is left in it. Phase data sets the abilities' power level and how many extra abilities
  * get enabled. Non-massive damage is capped at each phase's health floor. Head bonks either carry
  * the player to another floor or deal the killing blow.
  */
 using System;
 using System.Collections;
 using System.Collections.Generic;
 using System.Linq;
 using Assets.Scripts.BehaviorNodes;
 using DG.Tweening;
 using MonsterLove.StateMachine;
 using Spine.Unity;
 using UnityEngine;
 using static Datatypes;
 using static LichBossAbility;
 using Random = UnityEngine.Random;
 /// <summary>
 /// Registered with LightController in Init_Enter; LightUpStage later unsubscribes it, passing
 /// LightUpTime.
 /// </summary>
 public class LichBossController : BlockBossController, IDarknessSubscriber
 {
     /// <summary>
     /// Set by TransformToLich before its flicker begins. While false, each hit plays the short
     /// head flicker, and once true a second TransformToLich call returns at once.
     /// </summary>
     public bool Transformed;

     public SkeletonUtilityBone StaffBoneOverrde;

     #region Phase
     [Header("Phase Transition")]
     public List<LichPhaseData> Phases;

     public LichPhaseData CurrentPhase;
     /// <summary>
     /// Phase queued for the next transition. SetPhase clears it to null, and ShouldPhaseTransition
     /// fires only while it is null, so a pending transition is not queued twice.
     /// </summary>
     private LichPhaseData _NextPhase;

     [Serializable]
     public class LichPhaseData
     {
         public bool FinalPhase;
         public int PhaseStartingHealth;
         /// <summary>
         /// Health floor for this phase. OnDamageTaken keeps non-massive damage from going below
         /// it, and reaching it makes ShouldPhaseTransition true.
         /// </summary>
         public int MinHealthToTransitionToNextPhase;
         public int PowerLevel;
         /// <summary>
         /// Count of still-disabled non-baseline abilities that SetPhase enables at random.
         /// SetPhase never disables any, so each phase adds to what earlier phases enabled.
         /// </summary>
         public int AdditionalAbilities;
     }

     #endregion

     #region Positional Data
     public enum LichPosition
     {
         None, FarLeft, Left, Center, Right, FarRight
     }

     [Header("Positional Data")]
     public List<LichPositionalData> Positions;

     [Serializable]
     public class LichPositionalData
     {
         public LichPosition Position;
         public Direction FacingDirection;
         public string BonkLandingTag;
         public string BodyTag;
         [HideInInspector]
         public IOccupiable[] OccupiedSpaces;
         public string RootTag;
         [HideInInspector]
         public IOccupiable RootSpace;
         public bool ValidMoveSpace = true;
         public string FinalPhaseBreakTileTag = ("boss.Pos.1.finalphase.breaktiles");
     }
     #endregion

     #region State Machine
     public enum State
     {
         Init,
         Introduction, MainPhase, TransitionPhase,
         Dying, Dead
     }

     /// <summary>
     /// MonsterLove calls methods named State_Enter, State_Update and State_Exit (such as
     /// Init_Enter) by naming convention.
     /// </summary>
     private StateMachine<State> _StateCtrl;
     #endregion

     #region Abilities
     [Header("Abilities")]
     public LichMove MoveAbility;

     public LichZapparuAbility ZapparuAbility;
     public LichQuakeAbility QuakeAbility;
     public LichSummonAbility SummonAbility;
     public LichFireballAbility FireballAbility;
     public LichCreepVineAbility CreepingVineAbility;

     public LichGrabTransitionAbility GrabAbility;
     public LichFailedGrabTransionAbility FailedGrabAbility;

     /// <summary>
     /// Every LichBossAbility component on this object, gathered in Init_Enter; each gets
     /// InitForPowerLevel when a phase is set.
     /// </summary>
     private List<LichBossAbility> _Abilities;
     /// <summary>
     /// Abilities that start disabled and are enabled only through phase data.
     /// </summary>
     private List<LichBossAbility> _NonBaselineAbilities;

     /// <summary>
     /// Shared with behavior nodes; SetBossPosition sets it, and bonks read its BonkLandingTag.
     /// </summary>
     public NodeParameter<LichBossController.LichPositionalData> CurrentPosition = new NodeParameter<LichPositionalData>();
     /// <summary>
     /// Written by PopNextAbility immediately before ExecuteBossAbility reads it in the same
     /// sequence.
     /// </summary>
     private NodeParameter<LichBossAbility> _NextBossAbility = new NodeParameter<LichBossAbility>();

     /// <summary>
     /// The five attack abilities; each Teleport refills and shuffles it, and PopNextAbility drains
     /// it one ability at a time.
     /// </summary>
     private List<LichBossAbility> _AbilityPool = new List<LichBossAbility>();

     public LichBrokenStaffTipCrystal FinalPhaseCrystal;

     public LichGemController GemCtrl;

     /// <summary>
     /// ShouldForceTeleport compares MoveAbility.DamageTakenSinceLastExecution to this. With 8,
     /// eight or more damage since the last move forces a teleport.
     /// </summary>
     public int DamageAllowedBeforeMove = 8;

     private Task _MainPhaseBehavior;
     #endregion

     #region 
     public int NormalBonkDamage = 10;

     FloorInfo PrevFloor;
     public FloorInfo NextFloor;

     private string GetHitAnimationTriggerName = "GetHit";
     public string GetBonkedAnimationTriggerName = "GetBonked";

     private GameObject stunEffectInstance;
     public Transform StunEffectAnchor;
     #endregion

     #region Bonk

     [Header("Bonk")]
     public Transform HeadBonkAnchor;
     public Ease PreBonkEase;
     public Ease PostBonkEase;
     public AnimationClip BonkCameraAnimation;
     public ScreenEffectData BonkScreenEffect;
     public SlowDownEffectData BonkSlowDown;

     #endregion

     #region Intro Sequence

     public SoundEffectData IntroGemRevealSfx;

     public SoundEffectData IntroGemRevealDropSfx;
     [Header("Intro Sequence")]
     public float IntroGemRevealSfxDelay = 5f;
     public AnimationClip IntroCameraAnimation;

     public Ease RisingEase;

     public float startingHeight = -50f;
     public float RisingDuration = 3f;

     public float TimeBeforeStageLightsUp = 7f;

     public float LightUpTime = 5f;

     public float TimeBeforeLichRaises = 5f;

     public float TimeBeforeMusicFadesIn = 5f;

     public float MusicFadeInTime;

     public float TimeAfterRise = 1f;

     public float TotalIntroTime = 10f;

     public float Intro_TimeBeforeStart = 1.5f;

     public float HeadDropHeight = 10f;
     public float BonkOutPortalOffsetHeight = 30f;

     public float PreBonkDuration = 1f;
     public float PostBonkDuration = 1f;

     public float PostFinalBonkCameraDelay = 1.5f;
     public float PostFinalBonkFocusBossHoldTime = 4f;

     public float HeadFlickerHoldTime = 0.15f;
     public float Bonk_TimeBeforeTransform = 1f;

     #endregion

     /// <summary>
     /// SouthEast mirrors the graphic with an x scale of -1 and SouthWest restores 1; other
     /// directions keep the current scale. The gem controller is told of every direction.
     /// </summary>
     public override Direction FacingDirection
     {
         get => base.FacingDirection; set
         {
             base.FacingDirection = value;

             switch (value)
             {
                 case Direction.SouthEast:
                     {
                         GraphicTranform.localScale = new Vector3(-1, 1, 1);
                         break;
                     }
                 case Direction.SouthWest:
                     {
                         GraphicTranform.localScale = new Vector3(1, 1, 1);
                         break;
                     }
             }

             if (GemCtrl != null)
                 GemCtrl.SetDirection(value);
         }
     }
         
     /// <summary>
     /// The logging handler is attached only after the Init change has run.
     /// </summary>
     protected override void Start()
     {
         base.Start();

         // instantiates a statemachine controller for boss
         _StateCtrl = StateMachine<State>.Initialize(this);

         _StateCtrl.ChangeState(State.Init);

         _StateCtrl.Changed += (State newState) => { Debug.Log($"Lich changes state to: {newState}"); };
     }

     /// <summary>
     /// Applies the same fade value to the gems.
     /// </summary>
     protected override void Fade(float value, bool allGraphicElements)
     {
         base.Fade(value, allGraphicElements);

         if (this.GemCtrl != null)
             this.GemCtrl.SetFade(value);
     }

     public override void Death(object source)
     {
         base.Death(source);

         _StateCtrl.ChangeState(State.Dying);
     }

     /// <summary>
     /// True while in Dying or Dead, or while a change to either is pending.
     /// </summary>
     public override bool IsDieing()
     {
         return _StateCtrl.IsOrWillBeState(State.Dying, State.Dead);
     }

     protected override void OnDestroy()
     {
         stunEffectInstance.Fizzle(0f, 0f, true);

         base.OnDestroy();
     }

     /// <summary>
     /// Massive damage (bonks) only plays the heavy impact and skips the cap, so it can take health
     /// below the phase floor. Amounts of zero or less pass through unchanged.
     /// </summary>
     public override void OnDamageTaken(int amount, object source, DamageType damageType)
     {
         if (damageType == DamageType.Massive)
         {
             AudioHelper.PlaySfx(Sfx.ImpactHeavy);

             AnimationCtrl.SetTrigger(GetBonkedAnimationTriggerName);
         }
         else if (amount > 0)
         {
             AudioHelper.PlaySfx(Sfx.PlayerHitFlesh);
             AnimationCtrl.SetTrigger(GetHitAnimationTriggerName);

             // Example: health 30, phase floor 20, amount 15 gives finalHealth 15, so the amount
             // is cut by 5 to 10 and health stops at 20.
             int finalHealth = Health.TotalRemainingHitPoints - amount;

             // Cap the amount of damage the boss takes to the minimum health, so we do transition to the next stage, but can only open the chest once 
             if (finalHealth < CurrentPhase.MinHealthToTransitionToNextPhase)
                 amount -= CurrentPhase.MinHealthToTransitionToNextPhase - finalHealth;
         }

         base.OnDamageTaken(amount, source, damageType);
     }

     protected override GameObject GetPostBossPickupPrefab()
     {
         return ActorFactory.Instance.GetPlacedObjectPrefab(PlacedObjectType.FloorKey_Pickup);
     }

     /// <summary>
     /// When the current floor's pairing data differs from this boss's, a new floor is spawned at
     /// drop height plus portal offset and becomes NextFloor. Otherwise the first phase is queued
     /// and the boss's own floor is reused. After that the phase is applied, NextFloor is shifted
     /// under the landing tile, and the player bonk is launched.
     /// </summary>
     public IEnumerator BonkLichOnTheNoggin()
     {
         if (FloorController.Instance.CurrentFloor.SeedInfo.FloorParingData != _FloorPairingData)
         {
             // Send Message
             MessageController.SendMessage("newFloor");

             // Set the Previous Floor
             PrevFloor = NextFloor;

             // spawn new floor
             yield return CellBlockController.Instance.SpawnFloor(FloorController.Instance.CurrentFloor.Number, _FloorPairingData, HeadDropHeight + BonkOutPortalOffsetHeight);

             // Update the Next Floor
             NextFloor = FloorController.Instance.NewFloor;
         }
         else
         {
             _NextPhase = Phases[0];

             // Update the Next Floor
             NextFloor = this.Floor;
         }

         // Sets the phase for the next floor
         SetPhase(_NextPhase);

         // Read before InitPositionalData runs below, so it uses the spaces resolved before the
         // floor change.
         var landingTile = this.GetSpaceByTag(CurrentPosition.Value.BonkLandingTag) as TileBase;

         // arm portal if on normal floor
         MasterGameStateController.Instance.PlungelandingTile = landingTile;

         // place floor under player
         NextFloor.ShiftNewFloorToBeUnderPlayer(landingTile);

         // Takes two callbacks: one that starts the bonk camera and slowdown, and one that returns
         // the OnBonk coroutine.
         GameInfo.Player.BonkToFloor(NextFloor, landingTile, HeadBonkAnchor.position, Datatypes.Back(FacingDirection), HeadDropHeight, PreBonkDuration, PostBonkDuration, PreBonkEase, PostBonkEase,

             () =>
             {
                 this.OnPlayerStartBonkPunge();
             },

             () =>
             {
                 return OnBonk();

             });

         // Tags are resolved again after the floor change, and the boss then re-enters its current
         // position.
         InitPositionalData();

         SetBossPosition(CurrentPosition.Value.Position);
     }

     /// <summary>
     /// Same launch as a normal bonk, but toward the existing NextFloor with OnFinalBonk as the
     /// impact callback. An armed portal effect is spawned above the head anchor at drop height and
     /// despawned after 0.5 seconds.
     /// </summary>
     public void StartFinalLichBonk()
     {
         SetPhase(_NextPhase);

         var landingPos = this.HeadBonkAnchor.position + Vector3.up * HeadDropHeight;

         // Spawn an ARMED Portal somewhere approximate ot the player
         var portalEffect = EffectFactory.Instance.TileStatus_Portal_Armed.Spawn(landingPos, parent: null);

         var landingTile = this.GetSpaceByTag(CurrentPosition.Value.BonkLandingTag) as TileBase;

         GameInfo.Player.BonkToFloor(NextFloor, landingTile, HeadBonkAnchor.position, Datatypes.Back(FacingDirection), HeadDropHeight, PreBonkDuration, PostBonkDuration, PreBonkEase, PostBonkEase,

             () => { OnPlayerStartBonkPunge(); },

             () => { return OnFinalBonk(); });

         portalEffect.Despawn(0.5f);
     }

     public void OnPlayerStartBonkPunge()
     {
         this.StartCoroutine(CameraStateController.Instance.PlayAnimatedCameraSquence(BonkCameraAnimation, Vector3.zero, GameInfo.Player.transform));

         BonkSlowDown.Play();
     }

     /// <summary>
     /// Massive damage bypasses the phase cap. Afterward the camera returns to Playing, the
     /// transformation runs alongside, and the state goes back to MainPhase.
     /// </summary>
     public IEnumerator OnBonk()
     {
         BonkScreenEffect.Play();

         yield return ApplyDamage( NormalBonkDamage, GameInfo.Player, Direction.None, DamageType.Massive);

         CameraStateController.Instance.SetState(CameraStateType.Playing);

        this.StartCoroutine(TransformToLich());

         _StateCtrl.ChangeState(State.MainPhase);
     }

     public IEnumerator OnFinalBonk()
     {
         BonkScreenEffect.Play();

         // Equals all remaining hit points, clamped so the damage is never negative; as massive
         // damage, it is not capped by the phase floor.
         var killDamage = Mathf.Max(0, this.Health.TotalRemainingHitPoints);

         yield return ApplyDamage(killDamage, GameInfo.Player, Direction.None, DamageType.Massive);

         _StateCtrl.ChangeState(State.Dead);
     }

     #region Ability Shuffle

     /// <summary>
     /// Refills the pool with the five attack abilities in a new random order for each cycle
     /// between teleports.
     /// </summary>
     private void ResetAbilityPool()
     {
         _AbilityPool.Clear();

         _AbilityPool.Add(SummonAbility);
         _AbilityPool.Add(CreepingVineAbility);
         _AbilityPool.Add(QuakeAbility);
         _AbilityPool.Add(ZapparuAbility);
         _AbilityPool.Add(FireballAbility);

         _AbilityPool.Shuffle();
     }

     /// <summary>
     /// When this is false the MainPhase tree teleports, which refills the pool.
     /// </summary>
     private bool CanPerformAddtionalAbilitiesFromPool()
     {
         return _AbilityPool.Any(a => a.AbilityEnabled);
     }

     private LichBossAbility PopNextAbility()
     {
         // Takes the first ability in shuffled order that can act now and removes it, so each
         // ability runs at most once per pool cycle. Its cooldown is cleared before it is
         // returned.
         var ability = _AbilityPool.FirstOrDefault(a => a.CanPerformAbility());

         _AbilityPool.SafeRemove(ability);

         ability.AbiltyCooldown.ClearCooldown();

         return ability;
     }

     #endregion

     #region Failed Flicker at the End 
     /// <summary>
     /// Two flickers, the second half as long. With HeadFlickerHoldTime 0.15: lich for 0.15s,
     /// warden 0.15s, lich 0.075s, warden 0.075s.
     /// </summary>
     IEnumerator LichDeadDamagedFlicker()
     {
         yield return FlickerLichHead(HeadFlickerHoldTime);
         yield return new WaitForSeconds(HeadFlickerHoldTime);

         float secondFlicker = HeadFlickerHoldTime/2f;

         yield return FlickerLichHead(secondFlicker);
         yield return new WaitForSeconds(secondFlicker);
     }
     #endregion 

     // Used for Triggering The Skin change
     public void TransformationSequence()
     {
       this.StartCoroutine(TransformToLich());
     }

     /// <summary>
     /// Waits Bonk_TimeBeforeTransform, then flickers seven times with shrinking holds (0.2 twice,
     /// 0.1 twice, 0.05 three times), each followed by an equal warden pause. It ends on the lich
     /// skin with the drop sound.
     /// </summary>
     private IEnumerator TransformToLich()
     {
         if (Transformed) { yield break; }

         yield return new WaitForSeconds(Bonk_TimeBeforeTransform);
         Transformed = true;
         AudioHelper.PlaySfx(Sfx.Lich_Transition);

         yield return FlickerLichHead(0.2f);
         yield return new WaitForSeconds(0.2f);
         AudioHelper.PlaySfx(Sfx.Lich_Transition);

         yield return FlickerLichHead(0.2f);
         yield return new WaitForSeconds(0.2f);

         AudioHelper.PlaySfx(Sfx.Lich_Transition);
         yield return FlickerLichHead(0.1f);
         yield return new WaitForSeconds(0.1f);

         AudioHelper.PlaySfx(Sfx.Lich_Transition);
         yield return FlickerLichHead(0.1f);
         yield return new WaitForSeconds(0.1f);

         AudioHelper.PlaySfx(Sfx.Lich_Transition);
         yield return FlickerLichHead(0.05f);
         yield return new WaitForSeconds(0.05f);

         AudioHelper.PlaySfx(Sfx.Lich_Transition);
         yield return FlickerLichHead(0.05f);
         yield return new WaitForSeconds(0.05f);

         AudioHelper.PlaySfx(Sfx.Lich_Transition);
         yield return FlickerLichHead(0.05f);
         yield return new WaitForSeconds(0.05f);

         AudioHelper.PlaySfx(Sfx.Lich_Transition_Drop);
         SetLichSkin();
     }

     /// <summary>
     /// Shows the lich skin for the given time, then reverts to the warden skin; callers wait again
     /// afterward to hold the warden look.
     /// </summary>
     IEnumerator FlickerLichHead(float lichHoldDuration)
     {
         SetLichSkin();
         yield return new WaitForSeconds(lichHoldDuration);
         SetWardenSkin();
     }
     #region Skin Swapping

     string _WardenSkinName = "warden";
     string _LichSkinName = "lich";

     /// <summary>
     /// Changes the skin of the boss, also changes out the portrait 
     /// </summary>
     void SetWardenSkin()
     {
         // Portrait 0 goes with the warden skin and portrait 1 with the lich skin.
         Healthbar.SetPortrait(0);

         ChangeSkin(_WardenSkinName);
     }

     void SetLichSkin()
     {
         Healthbar.SetPortrait(1);

         ChangeSkin(_LichSkinName);
     }

     #endregion

     protected override void PlayOnDamagedEffects()
     {
         BlinkBody(OnHitFlashColor, OnHitFlashCount);
         CameraShake.Play(OnHitCameraShakeDuration, OnHitCameraShakeStrength);

         // Before the transformation, each hit briefly shows the lich head.
         if (!Transformed)
             this.StartCoroutine(LichDeadDamagedFlicker());
     }
     #region Intro

     public void PlayGemIntroRevealSfx()
     {
         AudioHelper.PlaySfx(IntroGemRevealSfx);
     }
     public void PlayGemIntroDropSfx()
     {
         AudioHelper.PlaySfx(IntroGemRevealDropSfx);
     }

     #endregion
     #region Positioning 

     // sets the boss at one of the boss positions 
     public void SetBossPosition(LichPosition position)
     {
         // Frees every occupied space first, so only the new position's spaces end up occupied.
         LeaveAll(true);

         // Looks up the entry whose Position matches; the intro places the boss by passing
         // LichPosition.None.
         var newPosition = Positions.FirstOrDefault(p => p.Position == position);

         FacingDirection = newPosition.FacingDirection;
         GraphicTranform.position = newPosition.RootSpace.StandPosition;

         CurrentPosition.Value = newPosition;

         Enter(newPosition.OccupiedSpaces, true);
     }

     #endregion

     #region Init

     /// <summary>
     /// Hides the boss, resolves positions, builds the main tree once, and initializes each
     /// ability. The abilities must be gathered before SetPhase runs, because SetPhase enables from
     /// _NonBaselineAbilities and sets power on _Abilities.
     /// </summary>
     void Init_Enter()
     {
         SetVisable(false);

         InitPositionalData();

         _MainPhaseBehavior = MainPhase();
         LightController.Instance.Register(this);

         MoveAbility.Initialize(this);
         ZapparuAbility.Initialize(this);
         QuakeAbility.Initialize(this);
         SummonAbility.Initialize(this);
         FireballAbility.Initialize(this);
         CreepingVineAbility.Initialize(this);
         GrabAbility.Initialize(this);
         FailedGrabAbility.Initialize(this);


         _Abilities = GetComponents<LichBossAbility>().ToList();
         _NonBaselineAbilities = new List<LichBossAbility>();

         foreach (LichBossAbility ability in _Abilities)
         {
             ability.GemCtrl = GemCtrl;
             ability.AnimationCtrl = AnimationCtrl;

             // disable all abilities except base line at init
             ability.AbilityEnabled = ability.BaseLineAbility;

             if (!ability.BaseLineAbility)
                 _NonBaselineAbilities.AddIfUnique(ability);
         }

         foreach (LichGem gem in GemCtrl.Gems)
             _GraphicElements.AddIfUnique(gem);

         // init the first phase to be the starting phase 
         SetPhase(Phases[0]);

         _StateCtrl.ChangeState(State.Introduction);
     }

     private void InitPositionalData()
     {
         foreach (LichPositionalData position in Positions)
         {
             position.RootSpace = GetSpaceByTag(position.RootTag);
             position.OccupiedSpaces = GetSpacesByTag(position.BodyTag);
         }
     }

     #endregion

     #region Intro

     /// <summary>
     /// Movement stays locked from here until Introduction_Exit. Lights, music and the camera run
     /// in parallel while this waits TotalIntroTime, then the boss laughs, the health bar appears,
     /// and MainPhase begins.
     /// </summary>
     IEnumerator Introduction_Enter()
     {
         GameInfo.Player.MovementDisabled = true;

         yield return new WaitUntilPlayerLanded();

         yield return new WaitForSeconds(Intro_TimeBeforeStart);

         Attackable = false;

         // place the boss off stage initially
         SetBossPosition(LichPosition.None);

         // Play the Intro Cinematic Zoom
         this.StartCoroutine(CameraStateController.Instance.PlayAnimatedCameraSquence(IntroCameraAnimation, Vector3.zero, GemCtrl.MainGem.transform));

         StartCoroutine(LightUpStage());
         StartCoroutine(FadeInBossMusic());

         SetVisable(true);

         yield return new WaitForSeconds(TotalIntroTime);

         AudioHelper.PlaySfx(Sfx.Lich_Laugh.PickRandom(),false,1,1.2f);
         AnimationCtrl.SetTrigger("Laugh");
         SpawnHealthBar();

         _StateCtrl.ChangeState(State.MainPhase);
     }

     private IEnumerator PlayIntroSound()
     {
         yield return new WaitForSeconds(IntroGemRevealSfxDelay);
         AudioHelper.PlaySfx(IntroGemRevealSfx);
     }

     /// <summary>
     /// After TimeBeforeStageLightsUp, leaves the darkness with a LightUpTime transition.
     /// </summary>
     IEnumerator LightUpStage()
     {
         yield return new WaitForSeconds(TimeBeforeStageLightsUp);

         LightController.Instance.Unsubscribe(this, LightUpTime);

         yield return new WaitForSeconds(LightUpTime);
     }

     /// <summary>
     /// Starts the boss music after TimeBeforeLichRaises, passing TimeBeforeMusicFadesIn as its
     /// argument.
     /// </summary>
     IEnumerator FadeInBossMusic()
     {
         yield return new WaitForSeconds(TimeBeforeLichRaises);

         this.StartBossMusic(TimeBeforeMusicFadesIn);
     }
     /// <summary>
     /// Restores what Introduction_Enter locked: attackability and player movement.
     /// </summary>
     void Introduction_Exit()
     {
         Attackable = true;

         GameInfo.Player.MovementDisabled = false;
     }
     #endregion

     #region Attackable
     /// <summary>
     /// Sets the Dazed animator flag; stunning spawns the stun effect at the anchor, and unstunning
     /// fizzles it.
     /// </summary>
     public void SetStunned(bool stunned)
     {
         AnimationCtrl.SetBool("Dazed", stunned);

         if (stunned)
         {
             stunEffectInstance = EffectFactory.Instance.StunIdleEffect_Huge.Spawn(StunEffectAnchor.position);
         }
         else
         {
             stunEffectInstance.Fizzle(0f, 0f, true);
         }
     }
     #endregion

     #region TransitionPahse

     #region PhaseNodes
     /// <summary>
     /// Each pass runs in order: phase check, forced-teleport check, a one-turn wait, then either
     /// the next pooled ability or a teleport. The Repeater is set to repeat forever and not end on
     /// failure.
     /// </summary>
     Task MainPhase()
     {
         return new Repeater(new Task[]
         {
                 new IfTrue(ShouldPhaseTransition)
                 {
                     TrueTask = new PerformAction(TriggerNextPhase)
                 },

                 new IfTrue(ShouldForceTeleport)
                 {
                     CheckEveryPass = true,
                     TrueTask = Teleport(),
                 },

                 new WaitTurns(1),

                 new IfTrue(CanPerformAddtionalAbilitiesFromPool)
                 {
                     CheckEveryPass = true,
                     FalseTask = Teleport(),
                     TrueTask = new Sequencer(
                         new PerformAction(() =>
                         {
                             _NextBossAbility.Value =  PopNextAbility();
                         }),
                     new ExecuteBossAbility<LichBossAbility>(_NextBossAbility))
                 },

         })
         { repeatForever = true, endOnFailure = false };
     }

     /// <summary>
     /// Only waits turns, so once installed the boss uses no abilities.
     /// </summary>
     private Task FinalPhase()
     {
         return new Repeater(new Task[]
         {
                 new WaitTurns(1),
         })
         { repeatForever = true, endOnFailure = false };
     }

     /// <summary>
     /// Runs the move ability, then refills and reshuffles the pool.
     /// </summary>
     private Task Teleport()
     {
         return new Sequencer(new ExecuteBossAbility<LichBossAbility>(MoveAbility),
         new PerformAction(() =>
         {
             ResetAbilityPool();
         }));
     }
     #endregion

     #region Checks
     private bool ShouldForceTeleport()
     {
         return (MoveAbility.DamageTakenSinceLastExecution >= DamageAllowedBeforeMove);
     }

     /// <summary>
     /// Queues the first phase marked FinalPhase; TransitionPhase_Enter then runs the failed grab.
     /// </summary>
     public void TriggerFinalPhase()
     {
         _NextPhase = Phases.FirstOrDefault(phase => phase.FinalPhase);

         _StateCtrl.ChangeState(State.TransitionPhase);
     }

     /// <summary>
     /// Advances in list order, so Phases must be sorted by progression. With CurrentPhase at index
     /// 0, Phases[1] is queued.
     /// </summary>
     public void TriggerNextPhase()
     {
         int nextPhaseIndex = Phases.IndexOf(CurrentPhase) + 1;

         _NextPhase = Phases[nextPhaseIndex];

         _StateCtrl.ChangeState(State.TransitionPhase);
     }

     /// <summary>
     /// True in MainPhase with nothing queued and health at or below the floor. With a floor of 20,
     /// health 20 triggers it and health 21 does not.
     /// </summary>
     bool ShouldPhaseTransition()
     {
         return ( _StateCtrl.State == State.MainPhase
             && _NextPhase == null
             && !(Health.HealthPoints.value > CurrentPhase.MinHealthToTransitionToNextPhase));
     }
     #endregion

     protected override AudioClip GetPostBossMusicClip()
     {
         return CellBlockAssetFactory.Instance[CellBlockType.None].MusicClip;
     }

     /// <summary>
     /// The tree only ticks while the boss has a floor assigned.
     /// </summary>
     void MainPhase_Update()
     {
         if (Floor != null)
             _MainPhaseBehavior.Update();
     }

     /// <summary>
     /// A final phase plays the failed grab; any other phase plays the grab ability.
     /// </summary>
     IEnumerator TransitionPhase_Enter()
     {
         if (_NextPhase.FinalPhase)
         {
             yield return UnsuccessfulGrab();
         }
         else
         {
             yield return SuccessfulGrab();
         }
     }

     /// <summary>
     /// Ticks the task once per frame until it stops executing.
     /// </summary>
     IEnumerator SuccessfulGrab()
     {
         var grabAttack = new ExecuteBossAbility<LichBossAbility>(GrabAbility);

         do
         {
             grabAttack.Update();

             yield return new WaitForEndOfFrame();

         } while (grabAttack.status == TaskResult.executing);
     }

     IEnumerator UnsuccessfulGrab()
    {
        var failedGrabAttack = new ExecuteBossAbility<LichBossAbility>(FailedGrabAbility);

        do
         {
            failedGrabAttack.Update();
            yield return new WaitForEndOfFrame();

        } while (failedGrabAttack.status == TaskResult.executing);

        // Installs the final phase before returning to MainPhase, so MainPhase_Update drives the
        // idle tree.
        this.SetFinalPhase();       
        _StateCtrl.ChangeState(State.MainPhase);
     }

     /// <summary>
     /// Resets the old tree, replaces it with the idle final-phase tree, and applies the final
     /// phase data.
     /// </summary>
     public void SetFinalPhase()
     {
         _MainPhaseBehavior.Reset();
         _MainPhaseBehavior = FinalPhase();

         // Change all abilities to the final phase's setting 
         SetPhase(Phases.FirstOrDefault(p => p.FinalPhase));
     }

     /// <summary>
     /// A null phase changes nothing. Otherwise it enables AdditionalAbilities randomly chosen from
     /// disabled non-baseline abilities, sets every ability to PowerLevel, and clears the queue.
     /// Example: with three disabled and AdditionalAbilities 1, one of the three becomes enabled.
     /// </summary>
     private void SetPhase(LichPhaseData phase)
     {
         if (phase == null)
             return;

         CurrentPhase = phase;

         // ToList snapshots the disabled set before any ability is enabled in the loop.
         foreach (var ability in _NonBaselineAbilities
             .Where(abil => abil.AbilityEnabled == false)
             .ToList()
             .PickRandom(CurrentPhase.AdditionalAbilities))
         {
             ability.AbilityEnabled = true;
         }

         foreach (var ability in _Abilities)
         {
             ability.InitForPowerLevel(CurrentPhase.PowerLevel);
         }

         _NextPhase = null;
     }
     #endregion

     /// <summary>
     /// Records completion, clears the stun, frees occupied spaces, starts the camera focus
     /// alongside, plays the death sequence, removes the health bar, then moves to Dead.
     /// </summary>
     IEnumerator Dying_Enter()
     {
         Singleton<ProgressController>.Instance.OnCellBlockCompleted(CellBlockType.VoidBlocks);

         SetStunned(false);

         Attackable = false;

         Leave(OccupiedSpaces, true);

         this.StartCoroutine(PostFinalBonkCameraFocus());

         yield return DyingAnimationSequence();

         FizzleBossHealthBar();

         _StateCtrl.ChangeState(State.Dead);
     }

     /// <summary>
     /// Fades the music, waits PostFinalBonkCameraDelay, focuses the camera on the boss for
     /// PostFinalBonkFocusBossHoldTime, then releases it.
     /// </summary>
     IEnumerator PostFinalBonkCameraFocus()
     {
         Singleton<MusicController>.Instance.FadeAwayCurrent(BossDyingMusicFadeTime);

         yield return new WaitForSeconds(PostFinalBonkCameraDelay);

         CameraStateController.Instance.StartFocusing(GraphicTranform, CameraFocusOffset);

         yield return new WaitForSeconds(PostFinalBonkFocusBossHoldTime);

         CameraStateController.Instance.StopFocusing(GraphicTranform);
     }

     protected IEnumerator DyingAnimationSequence()
     {
         // Start Effect
         CameraShake.Play(DyingHoldDuration + DyingCrumbleDuration + PostBossDeathShakeDuration, DeathScreenShakeStrength, false);
         AnimationCtrl.SetTrigger(DeathAnimationTrigger);
         var explosionEffectInstance = DyingExplosionEffect.Spawn(GraphicTranform.position).AttachTo(GraphicTranform);

         yield return new WaitForSeconds(DyingHoldDuration);

         // Crubmble Sink
         AnimationCtrl.SetTrigger(DeathCrumbleTrigger);
         // A relative move, so the graphic sinks by DyingCrumbleSinkDistance from wherever it
         // stands.
         GraphicTranform.DOLocalMove(new Vector3(0, -DyingCrumbleSinkDistance, 0), DyingCrumbleDuration).SetRelative(true).SetEase(DyingCrumbleSinkEase);

         yield return new WaitForSeconds(DeathTimeBeforeFadingStart);

         // Fading fills the rest of the crumble. Example: crumble 2s with fading starting at 0.5s
         // gives a 1.5s fade.
         float fadeDuration = DyingCrumbleDuration - DeathTimeBeforeFadingStart;

         // End Effect
         explosionEffectInstance.Fizzle(PostBossDeathShakeDuration);

         yield return Fade(DeathFadeOutSteps, fadeDuration);

         this.SetVisable(false);
     }

     IEnumerator Dead_Enter()
     {
         yield return PostBossEndSequence();
     }
 }
