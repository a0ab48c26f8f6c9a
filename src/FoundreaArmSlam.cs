/*
 * A boss attack built as a task sequence in Initialize. Tiles tagged SlamTilesTag are highlighted
 * for one turn, then struck with Slam damage. The boss's body spaces are released during the
 * wind-up and reclaimed at the end. Arm position, animator trigger and bool, a shockwave, effects
 * and a camera shake accompany the strike. OnAbilityExecuted, run just after the attack, resets
 * the base counters and starts the cooldown.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.Utilites;
using Scripts.Model;
using System.Collections.Generic;

public class FoundreaArmSlam : BossAbility
{
    /// <summary>
    /// Every tiles that is in danger of being effected
    /// by this ability
    /// </summary>
    private NodeParameter<List<IOccupiable>> _slamTiles = new NodeParameter<List<IOccupiable>>();

    private DamageType _DamageType = DamageType.Slam;

    public NodeParameter<string> SlamTilesTag = new NodeParameter<string>();
    public NodeParameter<string> SweepTilesTag = new NodeParameter<string>();

    public Transform ArmGraphic;
    public Transform ArmReadyAttackSocket;
    public Transform ArmIdleSocket;

    [Header("Effects")]
    public EffectFactory.Effect ArmSlamEffect;
    public Vector3 ArmSlamEffectPositionOffset;
    public float ArmSlamEffectSpawnDelay;
    public Vector3 PlantedTileOffset;

    #region Animations
    [Header("Animations")]
    public string ReadySlamTrigger;
    string PerformSlamTrigger = "ArmSlam";

    #endregion

    public float ScreenShakeStartDelay = 0.2f;
    public float ScreenShakeStrength = 1.0f;
    public float ScreenShakeDuration = 0.5f;

    /// <summary>
    /// Fixed shockwave parameters passed to CreateShockwave across the slam tiles.
    /// </summary>
    float ShockwaveDuration = 0.4f;
    float ShockwaveStrength = 3f;
    int ShockwaveRadius = 10;

    #region Helper Properties

    public bool EnableSweep;

    private IronBlockBossController Foundrea
    {
        get
        {
            // Casts the boss, so an InvalidCastException is thrown if it is not an
            // IronBlockBossController.
            return (IronBlockBossController)_Boss;
        }
    }

    #endregion

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        // Resets triggers, then proceeds only if the cooldown is off and the ability is enabled.
        // If so, it fetches and highlights the tagged tiles, readies the arm and releases the body
        // spaces, waits one turn, and removes the highlights before attacking. If the player is
        // not inside the slam area, the boss occupies the slam tiles for one turn and then frees
        // them. Finally it clears the slam bool and reclaims the body spaces.
        Sequence = new Sequencer()
        {
            continueOnFail = false,
            children = new List<Task>()
            {
                //  Reset animation triggers when the boss first
                //  steps up 
                new PerformAction(()=>
                {
                    ResetAnimationTriggers();
                }),

           
                    new IfTrue(()=> CanPerformAbility())
                    {

                        TrueTask = new Sequencer(
                            new GetTiles(_slamTiles, _Boss.Floor, SlamTilesTag),

                            new SetTileHighlight(_Boss, true, _slamTiles, _DamageType),


                            //  prepare the boss for execution
                            new PerformAction(()=>
                            {
                                // The arm graphic is snapped to the ready socket's local position
                                // and rotation.
                                UpdateArmPosition(ArmReadyAttackSocket);

                                _AnimationCtrl.SetTrigger(ReadySlamTrigger);
                            }),
                            //  set boss occupied spaces until after the wait (recovery)
                            //  just before the attack slam execution (boss wont move back 
                            //  into future occupied spaces)
                            new SetOccupied(_Boss, false, true, Foundrea.BodyOccupiedSpaces),

                            //  Wait for Player to move
                            new WaitTurns(1),

                            //  remove cached tile highlights
                            new SetTileHighlight(_Boss, false, _slamTiles, _DamageType),


                            //  Execute 
                            new AttackTiles(_Boss, _slamTiles, DamageType.Slam),

                            new PerformAction(() =>
                            {
                                // Counters are reset and the cooldown starts right after the
                                // damage, before the occupy-and-wait steps.
                                OnAbilityExecuted();

                                StartArmSlamEffect();

                                // PerformSlamTrigger is used as an animator bool: true during the
                                // slam and set back to false after the optional occupation turn.
                                _AnimationCtrl.SetBool(PerformSlamTrigger, true);
                            }),

                            new IsActorInArea(GameInfo.Player, _Boss.Floor, _slamTiles)
                            {
                                FalseTask = new Sequencer
                                {
                                    children = new List<Task>()
                                    {
                                        new SetOccupied(_Boss, true, true, _slamTiles),
                                        new WaitTurns(1),
                                       
                                        new SetOccupied(_Boss, false, true, _slamTiles),
                                    }
                                }
                            },

                            new PerformAction(() =>
                            {
                                _AnimationCtrl.SetBool(PerformSlamTrigger, false);
                            }),

                            new SetOccupied(_Boss, true, true, Foundrea.BodyOccupiedSpaces))
                        {
                            // The inner sequence is built with continueOnFail true, unlike the
                            // outer one.
                            continueOnFail = true
                        }
                    }
            }
        };
    }

    void UpdateArmPosition(Transform targetSocket)
    {
        // Copies the socket's localPosition but its world rotation.
        ArmGraphic.localPosition = targetSocket.localPosition;
        ArmGraphic.rotation = targetSocket.rotation;
    }

    private void ResetAnimationTriggers()
    {
        _Boss.AnimationCtrl.ResetAllTriggers();
    }

    public void StartArmSlamEffect()
    {
        StopCoroutine(PlayArmSlamEffect());
        // Starts the sound, delayed effect, shockwave and camera shake sequence.
        StartCoroutine(PlayArmSlamEffect());
    }

    IEnumerator PlayArmSlamEffect()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.ImpactHeavy, false, 1.0f, 1.0f, false);
        yield return new WaitForSeconds(ArmSlamEffectSpawnDelay);

        // Spawned at the ability's position and parented to the boss graphic with world position
        // kept, then moved to ArmSlamEffectPositionOffset relative to that graphic.
        GameObject effect = ArmSlamEffect.Spawn(transform.position);
        effect.transform.SetParent(_Boss.GraphicTranform, true);
        effect.transform.localPosition = ArmSlamEffectPositionOffset;

        // Keeps only non-null tile entries from the shared slam tiles; cells and other space types
        // are dropped.
        TileBase[] cachedSlamTiles = _slamTiles.Value
            .Where(s => s != null && s is TileBase)
            .Cast<TileBase>()
            .ToArray();

        // The shockwave is skipped when no slam tiles remain.
        if (cachedSlamTiles.Any())
        {
            TileEffectFactory.CreateShockwave(_Boss.Floor, cachedSlamTiles, ShockwaveRadius,
                ShockwaveStrength, ShockwaveDuration);
        }

        yield return new WaitForSeconds(ScreenShakeStartDelay);

        // The shake starts ScreenShakeStartDelay seconds after the effect spawns, which is itself
        // ArmSlamEffectSpawnDelay seconds after the impact sound.
        CameraShake.Play(ScreenShakeDuration, ScreenShakeStrength, true, Ease.Linear, 10, 90);
    }
}
