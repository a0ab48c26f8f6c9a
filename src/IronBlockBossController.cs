/*
 * Runs a grid-based boss fight as a MonsterLove state machine: Start enters Init, which builds the
 * behavior trees and abilities, then runs Introduction, then Moving, then Idle, which branches to
 * PhaseTransition, Moving or an attack, until Dying leads to Dead. Each move copies the new
 * position's tile tags into the abilities' NodeParameter values, so the trees built once in Init
 * target the new tiles without being rebuilt. The Idle tree waits one turn per pass and then picks
 * one action by priority. Health thresholds in the current BossPhaseData move the phase forward,
 * and each phase sets ability cooldowns and options. Per-turn damage goes into a small ring buffer
 * that the turn controller's new-turn event advances.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MonsterLove.StateMachine;
using UnityEngine;

public class IronBlockBossController : BlockBossController
{
    /// <summary>
    /// Left, Middle and Right, plus None for no position.
    /// </summary>
    public enum BossPosition
    {
        Left,
        Middle,
        Right,
        None
    }
    
    /// <summary>
    /// Tag names for one boss position. Left and Right point to the neighboring positions, so
    /// positions form a chain that can be walked one step at a time.
    /// </summary>
    [System.Serializable]
    public class BossPositionTagData
    {
        public BossPosition Position;
        public string RootTag;
        public string BodyTag;
        public string SpoutAttackTag;
        public string JabRoot;
        public string JabBody;
        public string JabAttack;

        public string LeftArmSlam;
        public string LeftArmSweep;
        public string RightArmSlam;
        public string RightArmSweep;

        /// <summary>
        /// Null where no neighbor exists on that side.
        /// </summary>
        public BossPositionTagData Left;
        public BossPositionTagData Right;

    }

    public PickupBase PostBossPickup;
    
    [Header("Position")]
    public List<FoundreaPositionData> BossPositions;
    /// <summary>
    /// Serialized starting position. Introduction places the body at its RootTag, and Moving_Enter
    /// replaces it with _TargetBossPosition on every move.
    /// </summary>
    public FoundreaPositionData CurrentBossPostion;
    /// <summary>
    /// The position being left. MoveBody reads its BodyTag to vacate the old tiles, so Moving_Enter
    /// must set it before any MoveBody call.
    /// </summary>
    FoundreaPositionData _PreviousBossPosition;
    /// <summary>
    /// Set by MoveLeft, MoveRight or Introduction just before entering Moving, which makes it
    /// current.
    /// </summary>
    FoundreaPositionData _TargetBossPosition;
    
    [Header("Phases 1")]
    public BossPhaseData FirstPhaseData;
    [Header("Phases 2")]
    public BossPhaseData SecondPhaseData;
    [Header("Phases 3")]
    public BossPhaseData ThridPhaseData;
    /// <summary>
    /// Starts as FirstPhaseData. The Idle tree reads HealthToTransition, JabEnabled and
    /// MoltenSpoutEnabled from it live through lambdas, so changing the reference takes effect on
    /// the next Idle pass.
    /// </summary>
    BossPhaseData _CurrentPhaseData;
    
    /// <summary>
    /// Per-phase tuning. The cooldowns and DebrisSpawnTags are pushed into the abilities by
    /// InitializeAbilitiesForPhase, and the two enabled flags are checked by the Idle tree.
    /// </summary>
    [System.Serializable]
    public class BossPhaseData
    {
        /// <summary>
        /// The phase ends once health falls to this value or below, for example 20 against 18
        /// remaining health.
        /// </summary>
        public int HealthToTransition;
        
        [Header("Arm Slam")]
        public bool ArmSlamSweepEnabled;
        public int ArmSlamCooldown;
        
        [Header("Molten Volley")]
        public List<string> DebrisSpawnTags;
        public int MoltenVolleyCooldown;
        
        [Header("Molten Spout")]
        public bool MoltenSpoutEnabled;
        public int MoltenSpoutCooldown;
        
        [Header("Jab")]
        public bool JabEnabled;
        public int JabCooldown;
    }

    [Header("Sockets")]
    public Transform IdleSocket;
    public Transform VulnerableSocket;

    /// States
    public enum BossState
    {
        Init,           // Start
        Introduction,   // Intro
        Dying,          // kill boss
        Dead,           // end state for Boss
        Disappear,
        PhaseTransition,
        Idle,
        Moving
    } 
    /// <summary>
    /// Calls methods by name from the state, such as Idle_Enter and Idle_Update. The *_Init methods
    /// do not follow that pattern and are called by hand in Init_Enter.
    /// </summary>
    StateMachine<BossState> stateCtrl;
    
    /// <summary>
    /// Animation
    /// </summary>
    public AnimationClip IntroCameraAnimation;

    /// <summary>
    /// Damage
    /// </summary>
    public int[] DamageTracking;
    /// <summary>
    /// Next slot in DamageTracking to write, wrapping back to 0 at DamageTrackingWindowSize.
    /// </summary>
    int _turnIndex = 0;
    int DamageTakenThisTurn = 0;
    /// <summary>
    /// Start sizes the buffer from this value, so it must be at least 1 when Start runs.
    /// </summary>
    public int DamageTrackingWindowSize = 3;

    /// <summary>
    /// Abilities
    /// </summary>
    [Header("Abilities")]
    public MoltenVolley MoltenVolleyAbility;
    public MoltenGeyser MoltenGeyserAbility;
    public FoundreaArmSlam LeftArmSlamAbility;
    public FoundreaArmSlam RightArmSlamAbility;
    public FoundreaJab JabAbility;
    
    /// <summary>
    /// Tiles the body claims after a move. MoveBody assigns it before the tween starts, so anything
    /// reading it sees the destination while the body is still moving.
    /// </summary>
    public NodeParameter<List<IOccupiable>> BodyOccupiedSpaces = new NodeParameter<List<IOccupiable>>();
    /// <summary>
    /// Mirrors CurrentBossPostion for tasks that read a NodeParameter.
    /// </summary>
    NodeParameter<FoundreaPositionData> _CurrentBossPositionData = new NodeParameter<FoundreaPositionData>();
    /// <summary>
    /// Scratch slot for the look-ahead checks in SlamClosestGlobBehavior. Each check writes a tag
    /// into it and then reads it back right away.
    /// </summary>
    NodeParameter<string> _ProjectedTagArea = new NodeParameter<string>();

    /// <summary>
    /// Built once in Init_Enter and reused. The state Enter methods call Reset on the move and
    /// phase-transition trees.
    /// </summary>
    Task _IdleBehavior;
    Task MoveBehavior;
    Task _PhaseTransitionBehavior;
    
    public override Direction FacingDirection => Direction.SouthWest;

    /// <summary>
    /// The buffer is allocated before subscribing to OnNewTurnEvent, so OnNewTurn never sees a null
    /// array. The state machine starts last, so Init_Enter runs with the buffer ready.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        DamageTracking = new int[DamageTrackingWindowSize];
        for (int i = 0; i < DamageTrackingWindowSize; i++)
        {
            DamageTracking[i] = 0;
        }

        Singleton<TurnController>.Instance.OnNewTurnEvent += OnNewTurn;

        stateCtrl = StateMachine<BossState>.Initialize(this);
        stateCtrl.ChangeState(BossState.Init);
    }

    /// <summary>
    /// Adds the stone hit sound on top of the base damage effects.
    /// </summary>
    protected override void PlayOnDamagedEffects()
    {
        base.PlayOnDamagedEffects();
        
        AudioHelper.PlaySfx(GameInfo.SfxLibrary .HitStone);
    }

    #region Combat
         
    /// <summary>
    /// Also true during a pending change to Dying or Dead, not only once one of those states is
    /// active.
    /// </summary>
    public override bool IsDieing()
    {
        return stateCtrl.IsOrWillBeState(BossState.Dying, BossState.Dead);
    }

    /// <summary>
    /// Goes to Dying directly, without running base.Death the way Death does.
    /// </summary>
    public void KillBoss()
    {
        stateCtrl.ChangeState(BossState.Dying);
    }

    /// <summary>
    /// Moves only from Idle, so calls made during a move, a phase transition or death are ignored.
    /// With no left neighbor the state stays as it is.
    /// </summary>
    public void MoveLeft()
    {
        if(stateCtrl.State != BossState.Idle)
            return;
        
        _TargetBossPosition = CurrentBossPostion.Left;
        
        if (_TargetBossPosition == null)
            return;
        
        stateCtrl.ChangeState(BossState.Moving);
    }
    
    /// <summary>
    /// Mirror of MoveLeft that uses the right neighbor.
    /// </summary>
    public void MoveRight()
    {
        if(stateCtrl.State != BossState.Idle)
            return;        
        
        _TargetBossPosition = CurrentBossPostion.Right;
        
        if (_TargetBossPosition == null)
            return;
        
        stateCtrl.ChangeState(BossState.Moving);
    }

    /// <summary>
    /// Runs the base death handling first, then starts the Dying sequence.
    /// </summary>
    public override void Death(object source)
    {
        base.Death(source);

        stateCtrl.ChangeState(BossState.Dying);
    }

    /// <summary>
    /// Ring buffer write. With a window of 3, turns fill slots 0, 1 and 2, and the fourth turn
    /// overwrites slot 0, so the array always holds the last three completed turns.
    /// </summary>
    void OnNewTurn(int turnNumber)
    {
        // Stores the total for the turn that just ended, then clears it below, so damage from the
        // next turn starts at zero.
        DamageTracking[_turnIndex++] = DamageTakenThisTurn;

        if (_turnIndex >= DamageTrackingWindowSize)
        {
            _turnIndex = 0;
        }

        DamageTakenThisTurn = 0;
    }
    
    /// <summary>
    /// Totals every hit in the current turn for OnNewTurn to record.
    /// </summary>
    public override void OnDamageTaken(int amount, object source, DamageType damageType)
    {
        base.OnDamageTaken(amount, source, damageType);
        
        DamageTakenThisTurn += amount;
    }
    #endregion

    #region Position

    /// <summary>
    /// Moves the body onto the position's own body and root tags.
    /// </summary>
    IEnumerator MoveBodyToIdle(FoundreaPositionData positionTagData)
    {
        yield return MoveBody(positionTagData.BodyTag,  positionTagData.RootTag);
    }
    
    /// <summary>
    /// Frees the previous position's body tiles first, tweens the transform to the root tile over
    /// MoveDuration, and only then enters the new body tiles. During the tween the boss holds none
    /// of those tiles.
    /// </summary>
    IEnumerator MoveBody(string bodyTag, string rootTag)
    {
        // Reads _PreviousBossPosition and not a parameter, so callers must set it first. On the
        // intro move it equals the target, so the same tiles are left and entered again.
        foreach (var space in GetSpacesByTag(_PreviousBossPosition.BodyTag))
        {
            Leave(space, true);
        }
        
        var position = GetSpaceByTag(rootTag);
        var newBodySpaces = GetSpacesByTag(bodyTag);
        
        BodyOccupiedSpaces.Value = new List<IOccupiable>(newBodySpaces);
        
        // Blocks the coroutine until the DOTween move finishes, which keeps the tile entry below
        // from running early.
        yield return transform.DOMove(position.transform.position, MoveDuration).WaitForCompletion();
        
        foreach (var space in newBodySpaces)
        {
            Enter(space, true);
        }
    }

    /// <summary>
    /// True if any floor tile with the tag lists the actor as an occupant. False when no tile has
    /// the tag.
    /// </summary>
    bool IsActorInTaggedTile(IGridActor actor, string spaceTag)
    {
        return Floor.GetSpacesWithTag(spaceTag).Any(t => t.OccupiedActors.Contains(actor));
    }
    
    #endregion

    public float MoveDuration = 0.3f;
    /// <summary>
    /// Makes newPosition current and points every ability's tile tags at its areas. These are the
    /// same assignments Moving_Enter makes after a move.
    /// </summary>
    public void UpdateBossPosition(FoundreaPositionData newPosition) 
    {
        CurrentBossPostion = newPosition;
        
        MoltenGeyserAbility.EffectedAreaTag.Value = CurrentBossPostion.SpoutAttackTag;

        LeftArmSlamAbility.SlamTilesTag.Value = CurrentBossPostion.LeftArmSlam;
        LeftArmSlamAbility.SweepTilesTag.Value = CurrentBossPostion.LeftArmSweep;
        
        RightArmSlamAbility.SlamTilesTag.Value = CurrentBossPostion.RightArmSlam;
        RightArmSlamAbility.SweepTilesTag.Value = CurrentBossPostion.RightArmSweep;
        
        JabAbility.BodyRootTag = CurrentBossPostion.RootTag;
        JabAbility.BodyPositionTag.Value = CurrentBossPostion.BodyTag;
        JabAbility.JabRootTag = CurrentBossPostion.JabRoot;
        JabAbility.JabAttackTag.Value = CurrentBossPostion.JabAttack;
    }      
    
    #region States

    /// <summary>
    /// Hides the boss, builds the three behavior trees, gives each ability this controller, and
    /// applies phase-one tuning before waiting for the player to land.
    /// </summary>
    IEnumerator Init_Enter()
    {        
        SetVisable(false);
        
        // The trees capture the abilities' NodeParameter objects now. Later moves only change
        // those objects' values.
        Idle_Init();
        Moving_Init();
        PhaseTransition_Init();

        MoltenVolleyAbility.Initialize(this);
        MoltenGeyserAbility.Initialize(this);
        LeftArmSlamAbility.Initialize(this);
        RightArmSlamAbility.Initialize(this);
        JabAbility.Initialize(this);
        
        // Must be set before InitializeAbilitiesForPhase and before the Idle tree's lambdas first
        // read it.
        _CurrentPhaseData = FirstPhaseData;
        
        InitializeAbilitiesForPhase(_CurrentPhaseData);
        
        SetColor(new Color(0,0,0));

        yield return new WaitForSeconds(0.5f);
        
        // The introduction does not start until the player has finished landing, after the short
        // delay above.
        yield return new WaitUntilPlayerLanded();

        stateCtrl.ChangeState(BossState.Introduction);
    }
    
    public int IntroNumberOfSteps = 6;
    
    /// <summary>
    /// Spreads numberOfSteps footfalls evenly over duration, raising the volume by the same amount
    /// each step. For example, duration 2 with 6 steps gives one step about every 0.33 s at volumes
    /// 1/6, 2/6, up to 1.0. With zero steps the loop body never runs.
    /// </summary>
    IEnumerator StepShake(float duration, int numberOfSteps, float stepStrength, float stepDuration)
    {
        float timeBetweenSteps = duration / numberOfSteps;

        float volStep = 1.0f / numberOfSteps;
        float vol = 0.0f;
        
        // Counts down the parameter itself, so the loop runs exactly numberOfSteps times.
        while (numberOfSteps-- > 0)
        {
            vol += volStep;
            AudioHelper.PlaySfx(Sfx.MovementStepGiantStone, vol);
            CameraShake.Play(stepDuration, stepStrength, true, Ease.Linear, 10, 90f);
            yield return new WaitForSeconds(timeBetweenSteps);
        }
    }
    
    [Header("Intro Sequence")]
    public float FadeInDuration = 2;
    public int FadeInSteps = 4;
    public float MoveInDuration = 3;
    public float BossAppearDelay = 2;
    public float IntroScreenShakeDuration = 2;
    public float IntroScreenShakeStartDelay = 0.5f;
    
    /// <summary>
    /// Timed intro with player movement locked. Shake and camera run alongside, then the fade-in,
    /// then the body is placed and the health bar shown. It ends with a Moving transition to the
    /// start position.
    /// </summary>
    IEnumerator Introduction_Enter()
    {
        StartBossMusic(1f);
        
        GameInfo.Player.MovementDisabled = true;
        
        yield return new WaitForSeconds(.75f);

        // The shake and the camera animation run as separate coroutines, so the waits below keep
        // going while they play.
        StartCoroutine(StepShake(IntroScreenShakeDuration, IntroNumberOfSteps, StepScreenShakeStrength, StepScreenShakeDuration));
        
        StartCoroutine(CameraStateController.Instance.PlayAnimatedCameraSquence(IntroCameraAnimation, WorldBlackBoard.Player.Value.transform.position, null));

        yield return new WaitForSeconds(BossAppearDelay);
        
        StartCoroutine(IntroSequence(FadeInSteps, FadeInDuration));
        
        // The body is placed at the starting root as the fade-in begins.
        IOccupiable space = GetSpaceByTag(CurrentBossPostion.RootTag);
        
        SetMainBodyPosition(space);
        
        yield return new WaitForSeconds(MoveInDuration);
        
        SpawnHealthBar();
        
        // Target equals current, so Moving_Enter moves to where the boss already stands and sets
        // up the ability tags and tile occupancy for it.
        _TargetBossPosition = CurrentBossPostion;
        
        stateCtrl.ChangeState(BossState.Moving);
    }
    
    /// <summary>
    /// Runs when Introduction hands over to Moving, giving control back to the player.
    /// </summary>
    void Introduction_Exit()
    {
        GameInfo.Player.MovementDisabled = false;
    }
    
    #region Idle
    
    /// <summary>
    /// Each pass clears animation triggers, waits one turn, resets the graphic offset, then takes
    /// the first option that succeeds from this list in order: phase transition, spout, jab, arm
    /// slam or reposition, and molten volley last. Failing does not end the repeater.
    /// </summary>
    void Idle_Init()
    {
        _IdleBehavior = new Repeater
        {
            children = new List<Task>
            {             
                new PerformAction(() =>
                {
                    AnimationCtrl.ResetAllTriggers();
                }),
                new WaitTurns(1),
                new PerformAction(() =>
                {
                    // Undoes any local offset an earlier attack left on the graphic before the
                    // next action.
                    GraphicTranform.localPosition = Vector3.zero;
                }),
                new RunFirstSuccess(new Task[]
                {                    
                    new IfTrue(() => _CurrentPhaseData.HealthToTransition >= Health.HealthPoints.value)
                    {
                        // Checked before any attack, so crossing a health threshold wins over
                        // attacking on that turn.
                        TrueTask = new PerformAction(() =>
                        {
                            stateCtrl.ChangeState(BossState.PhaseTransition);    
                        })
                    },                    
                    SpoutPlayer(),
                    JabAdjacentPlayer(),
                    SlamClosestGlobBehavior(),                   
                    new ExecuteBossAbility<BossAbility>(MoltenVolleyAbility)
                })
            },
            repeatForever = true,
            endOnFailure = false
        };
    }

    /// <summary>
    /// First slams with whichever arm already has a MoltenCasing in its slam tiles, left before
    /// right. Otherwise it looks one neighbor away, then two, on the left side before the right,
    /// for a position whose slam tiles hold one, and takes one step toward it.
    /// </summary>
    Task SlamClosestGlobBehavior()
    {
        // The two current-arm checks use the abilities' own tag parameters, which Moving_Enter
        // keeps in step with the current position.
        return new RunFirstSuccess(new Task[]
        {
            new IsActorTypeInArea<MoltenCasing>(Floor, LeftArmSlamAbility.SlamTilesTag)
            {
                // Casing under the left arm: the left slam is used without moving.
                TrueTask = new ExecuteBossAbility<BossAbility>(LeftArmSlamAbility)
            },
            new IsActorTypeInArea<MoltenCasing>(Floor, RightArmSlamAbility.SlamTilesTag)
            {
                TrueTask = new ExecuteBossAbility<BossAbility>(RightArmSlamAbility)
            },
                
            // Look left for 2 spaces
            new RunFirstSuccess(new Task[]
            {                
                // Check for attack at cursor spot
                  new Sequencer
                  {
                      // Set to false so the area check below runs only after the projected tag has
                      // been written.
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              // Projects the left arm's slam area as if the boss stood one
                              // position to the left.
                              _ProjectedTagArea.Value = CurrentBossPostion.Left.LeftArmSlam;
                          }),
                          
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveLeft();
                              })
                          }
                      }
                  },
                
                // Check for attack AT and infront of it's current position
                  new Sequencer
                  {
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              // Same neighbor, but projects the right arm's area.
                              _ProjectedTagArea.Value = CurrentBossPostion.Left.RightArmSlam;
                          }),
                          
                          
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveLeft();
                              })
                          }
                      }
                  },
            
            }),
            
            // Look right for 2 spaces
            new RunFirstSuccess(new Task[]
            {                
                // Check for attack at cursor spot
                  new Sequencer
                  {
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              // One position right, left arm. Each success moves one step, and
                              // later passes re-check from the new spot.
                              _ProjectedTagArea.Value = CurrentBossPostion.Right.LeftArmSlam;
                          }),                                                
                          
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveRight();
                              })
                          }
                      }
                  },
                
                // Check for attack AT and infront of it's current position
                  new Sequencer
                  {
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              _ProjectedTagArea.Value = CurrentBossPostion.Right.RightArmSlam;
                          }),
                          
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveRight();
                              })
                          }
                      }
                  },
            
            }),
            
            // Look left for 3 spaces
            new RunFirstSuccess(new Task[]
            {                
                // Check for attack at cursor spot
                  new Sequencer
                  {
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              // Two positions left. A hit here still moves only one step left,
                              // since MoveLeft walks a single link.
                              _ProjectedTagArea.Value = CurrentBossPostion.Left.Left.LeftArmSlam;
                          }),                                                   
                          
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveLeft();
                              })
                          }
                      }
                  },
                
                // Check for attack AT and infront of it's current position
                  new Sequencer
                  {
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              _ProjectedTagArea.Value = CurrentBossPostion.Left.Left.RightArmSlam;
                          }),                                                                          
                          
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveLeft();
                              })
                          }
                      }
                  },
            
            }),
            
            // Look right for 3 spaces
            new RunFirstSuccess(new Task[]
            {                
                // Check for attack at cursor spot
                  new Sequencer
                  {
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              _ProjectedTagArea.Value = CurrentBossPostion.Right.Right.LeftArmSlam;
                          }),                         
                        
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveRight();
                              })
                          }
                      }
                  },
                
                // Check for attack AT and infront of it's current position
                  new Sequencer
                  {
                      continueOnFail = false,
                      children = new List<Task>
                      {
                          new PerformAction(() =>
                          {
                              _ProjectedTagArea.Value = CurrentBossPostion.Right.Right.RightArmSlam;
                          }),                                                
                          
                          new IsActorTypeInArea<MoltenCasing>(Floor, _ProjectedTagArea)
                          {
                              TrueTask = new PerformAction(() =>
                              {
                                  MoveRight();
                              })
                          }
                      }
                  },
            
            })
        });
    }

    /// <summary>
    /// Jabs only when the current phase enables it and the player stands in the jab attack tiles of
    /// the current position.
    /// </summary>
    Task JabAdjacentPlayer()
    {
        return new Sequencer
        {
            continueOnFail = false,
            children = new List<Task>
            {
                new IfTrue(() => _CurrentPhaseData.JabEnabled)
                {
                    // Nested so the area check runs only when the phase flag is true.
                    TrueTask = new IsActorTypeInArea<GridPlayerController>(Floor, JabAbility.JabAttackTag)
                    {
                        TrueTask = new ExecuteBossAbility<BossAbility>(JabAbility)
                    }
                }
            }
        };
    }
    
    /// <summary>
    /// Fires the molten geyser only when the phase enables the spout and the player is inside the
    /// spout area of the current position.
    /// </summary>
    Task SpoutPlayer()
    {
        return new Sequencer
        {
            continueOnFail = false,
            children = new List<Task>
            {
                new IfTrue(() => _CurrentPhaseData.MoltenSpoutEnabled)
                {
                // EffectedAreaTag is updated on each move, so this check follows the boss.
                TrueTask = new IsActorTypeInArea<GridPlayerController>(Floor, MoltenGeyserAbility.EffectedAreaTag)
                {
                    TrueTask = new ExecuteBossAbility<BossAbility>(MoltenGeyserAbility)
                }
                }
            }
        };
    }

    /// <summary>
    /// Advances the Idle tree once per frame while in Idle.
    /// </summary>
    void Idle_Update()
    {
        _IdleBehavior.Update();
    }
    
    /// <summary>
    /// The trigger set here is cleared by the first step of every Idle pass.
    /// </summary>
    void Idle_Enter()
    {
        AnimationCtrl.SetTrigger("Idle");
    }
    
    #endregion

    #region Movement

    /// <summary>
    /// Built once. Moving_Enter resets it on each entry, and the actual move is done by
    /// Moving_Enter itself.
    /// </summary>
    void Moving_Init()
    {
        MoveBehavior = new Sequencer
        {
            continueOnFail = true,            
            children = new List<Task>
            {
                new PerformAction(() =>
                {
                    _CurrentBossPositionData.Value = CurrentBossPostion;                    
                    
                    MoveBodyToIdle(_CurrentBossPositionData.Value);
                }),
                new PerformAction(() =>
                {
                    stateCtrl.ChangeState(BossState.Idle);
                })
            }
        };
    }

    /// <summary>
    /// Shifts current to previous and target to current, points the ability tags at the new
    /// position, then plays one footstep and waits for MoveBody before returning to Idle.
    /// </summary>
    IEnumerator Moving_Enter()
    {
        Debug.Log("Entering state: Moving");
        
        MoveBehavior.Reset();

        // Must come before the move so MoveBody knows which body tiles to vacate.
        _PreviousBossPosition = CurrentBossPostion;
        
        CurrentBossPostion = _TargetBossPosition;
        
        FoundreaPositionData currentBossPostion = CurrentBossPostion;
        
        // Only .Value is changed on these parameters, so the Idle tree nodes that hold them see
        // the new areas. The root tags are plain strings and are assigned directly.
        MoltenGeyserAbility.EffectedAreaTag.Value = currentBossPostion.SpoutAttackTag;

        LeftArmSlamAbility.SlamTilesTag.Value = currentBossPostion.LeftArmSlam;
        LeftArmSlamAbility.SweepTilesTag.Value = currentBossPostion.LeftArmSweep;
        
        RightArmSlamAbility.SlamTilesTag.Value = currentBossPostion.RightArmSlam;
        RightArmSlamAbility.SweepTilesTag.Value = currentBossPostion.RightArmSweep;
        
        JabAbility.BodyRootTag = currentBossPostion.RootTag;
        JabAbility.BodyPositionTag.Value = currentBossPostion.BodyTag;
        JabAbility.JabRootTag = currentBossPostion.JabRoot;
        JabAbility.JabAttackTag.Value = currentBossPostion.JabAttack;

        _CurrentBossPositionData.Value = CurrentBossPostion;
        
        // A single step at full volume over 0.3 s.
        StartCoroutine(StepShake(0.3f, 1, StepScreenShakeStrength, StepScreenShakeDuration));
        
        AnimationCtrl.SetBool("Moving", true);
        
        // Blocks until the body has arrived and re-entered its tiles, so Idle starts with
        // occupancy already updated.
        yield return MoveBodyToIdle(_CurrentBossPositionData.Value);
        
        stateCtrl.ChangeState(BossState.Idle);
    }

    /// <summary>
    /// Clears the moving animation flag whichever way the state is left.
    /// </summary>
    void Moving_Exit()
    {
        Debug.Log("Exiting state: Moving");

        AnimationCtrl.SetBool("Moving", false);
    }
    
    #endregion
    
    #region PhaseTranstion

    [Header("Other")]
    public float StepScreenShakeStrength = 1f;
    public float StepScreenShakeDuration = 1f;
    
    /// <summary>
    /// Clears the geyser's cooldown so the transition always tries a geyser, then returns to Idle.
    /// continueOnFail is true, so the Idle step is still reached.
    /// </summary>
    void PhaseTransition_Init()
    {
        _PhaseTransitionBehavior = new Sequencer
        {
            continueOnFail = true,
            children = new List<Task>
            {
                new PerformAction(() =>
                {
                    MoltenGeyserAbility.AbiltyCooldown.OnCooldown = false;
                }),
                new ExecuteBossAbility<BossAbility>(MoltenGeyserAbility),
                new PerformAction(() =>
                {
                    stateCtrl.ChangeState(BossState.Idle);
                })
            }
        };
    }
    
    /// <summary>
    /// Advances first to second and second to third. From the third phase the data stays the same,
    /// then the new tuning is applied and the tree is reset before its first Update.
    /// </summary>
    void PhaseTransition_Enter()
    {
        if (_CurrentPhaseData == FirstPhaseData)
        {
            _CurrentPhaseData = SecondPhaseData;
        }
        else if (_CurrentPhaseData == SecondPhaseData)
        {
            _CurrentPhaseData = ThridPhaseData;
        }

        InitializeAbilitiesForPhase(_CurrentPhaseData);
        
        _PhaseTransitionBehavior.Reset();
    }
    
    void PhaseTransition_Update()
    {
        _PhaseTransitionBehavior.Update();
    }
    
    /// <summary>
    /// Pushes a phase's cooldowns and options into the abilities. Both arms share one cooldown and
    /// one sweep setting. The two enabled flags are left out because the Idle tree reads them
    /// directly.
    /// </summary>
    void InitializeAbilitiesForPhase(BossPhaseData phaseData)
    {
        LeftArmSlamAbility.AbiltyCooldown.CooldownTime = phaseData.ArmSlamCooldown;
        LeftArmSlamAbility.EnableSweep = phaseData.ArmSlamSweepEnabled;
        
        RightArmSlamAbility.AbiltyCooldown.CooldownTime = phaseData.ArmSlamCooldown;
        RightArmSlamAbility.EnableSweep = phaseData.ArmSlamSweepEnabled;
        
        // Assigns the phase's list reference to the volley.
        MoltenVolleyAbility.DebrisSpawnTags = phaseData.DebrisSpawnTags;
        MoltenVolleyAbility.AbiltyCooldown.CooldownTime = phaseData.MoltenVolleyCooldown;
        
        MoltenGeyserAbility.AbiltyCooldown.CooldownTime = phaseData.MoltenSpoutCooldown;
        
        JabAbility.AbiltyCooldown.CooldownTime = phaseData.JabCooldown;
    }
    
    #endregion
    
    #region Dying

    /// <summary>
    /// Reports the cell block as done, clears the floor and frees every occupied tile before the
    /// animations, so the boss no longer takes hits or blocks tiles while dying.
    /// </summary>
    IEnumerator Dying_Enter()
    {
        Singleton<ProgressController>.Instance.OnCellBlockCompleted(CellBlockType.IronBlocks);
        
        ClearFloor();
        Attackable = false;
        Leave(OccupiedSpaces, true);
                
        // The camera sequence runs alongside, while this coroutine waits on the animation.
        StartCoroutine(BossDyingCameraSequence());

        yield return DyingAnimationSequence();

        FizzleBossHealthBar();
        
        stateCtrl.ChangeState(BossState.Dead);
    }

    /// <summary>
    /// Fades the music, waits, then holds focus on the graphic for a fixed time before releasing
    /// it.
    /// </summary>
    IEnumerator BossDyingCameraSequence()
    {
        Singleton<MusicController>.Instance.FadeAwayCurrent(BossDyingMusicFadeTime);
        
        yield return new WaitForSeconds(BossDyingCameraDelay);

        CameraStateController.Instance.StartFocusing(GraphicTranform, CameraFocusOffset);

        yield return new WaitForSeconds(BossDyingCameraFocusHoldTime);

        CameraStateController.Instance.StopFocusing(GraphicTranform);
    }

    /// <summary>
    /// Death trigger with an attached explosion, a hold, then the crumble: the graphic sinks
    /// relative to its current offset while pickups drop and the boss fades. It ends hidden.
    /// </summary>
    protected IEnumerator DyingAnimationSequence()
    {
        BossDyingScreenEffectData.Play();
        
        AnimationCtrl.SetTrigger(DeathAnimationTrigger);

        GameObject explosionEffectInstance = EffectExtensions.Spawn(DyingExplosionEffect, GraphicTranform.position).AttachTo(GraphicTranform);

        yield return new WaitForSeconds(DyingHoldDuration);

        AnimationCtrl.SetTrigger(DeathCrumbleTrigger);

        // SetRelative makes the sink an offset from the current local position, not an absolute
        // target.
        GraphicTranform.DOLocalMove(new Vector3(0, -DyingCrumbleSinkDistance, 0), DyingCrumbleDuration).SetRelative().SetEase(DyingCrumbleSinkEase);
        
        // Started alongside, getting one second less than the crumble duration, for example 2 when
        // DyingCrumbleDuration is 3.
        StartCoroutine(DropPickupsSequence(DyingCrumbleDuration-1));

        yield return new WaitForSeconds(DeathTimeBeforeFadingStart);

        explosionEffectInstance.Fizzle();

        // Gets the crumble time left after the pre-fade wait, for example 3 - 1 = 2 seconds, so
        // the fade finishes when the sink tween does.
        yield return Fade(FadeInSteps, DyingCrumbleDuration - DeathTimeBeforeFadingStart, false, true);
        
        SetVisable(false);
    }
    
    /// <summary>
    /// Final state. It only runs the shared post-boss end sequence.
    /// </summary>
    IEnumerator Dead_Enter()
    {
        yield return PostBossEndSequence();
    }
    #endregion

    #endregion
}
