/*
 * Runs a boss's two-turn directional gaze attack as a task sequence built in Initialize. When the
 * ability may run, the boss's current facing picks a GazeDirectionData entry, and that entry's tag
 * names the grid spaces to hit. The eye charges with a stage-one effect and sound for a turn. It
 * then switches to stage two and telegraphs the tagged tiles for a second turn, then plays the
 * active gaze and attacks those tiles with Gaze damage in that direction. Node parameters carry
 * the chosen tag, direction and tile list between tasks, and Cancel clears visuals, sounds,
 * telegraphs and the animation flag if the sequence is cut short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using UnityEngine;
using Object = System.Object;

public class MajorGaze : BossAbility
{
    /// <summary>
    /// One entry per gaze direction, set in the inspector; GetGazeMetadata matches on
    /// GazeDirection, so only the first entry for a given direction is ever used.
    /// </summary>
    [Serializable]
    public class GazeDirectionData
    {
        public Direction GazeDirection;
        public string EffectedAreaTagName;
        public EffectFactory.Effect ActiveEffect;
        public EffectFactory.Effect ArrowIndicator;
        public string AnimationTriggerName;
    }

    private DamageType _DamageType = DamageType.Gaze;
    public Transform EyeSocket;

    /// <summary>
    /// Shared between tasks: UpdateGazeParameters writes the tag and direction, GetTiles reads
    /// _GazeTag and fills _GazeEffectedSpaces, and the highlight and attack tasks read the tiles
    /// and direction.
    /// </summary>
    private NodeParameter<string> _GazeTag = new NodeParameter<string>();
    private NodeParameter<List<IOccupiable>> _GazeEffectedSpaces = new NodeParameter<List<IOccupiable>>();
    private NodeParameter<Direction> _GazeDirection = new NodeParameter<Direction>();

    // Each direction data needs: tag for grid scaning, arrowIndicator(optional)
    public List<GazeDirectionData> GazeMetadata;
    private AudioSource _CharhingSfx;
    public List<EffectFactory.Effect> PrepGazeEffects;
    private GameObject _SpawnedPrepGazeVisualEffectInstance;
    private AudioSource _SpawnedGazeSfx;
    private GameObject _SpawnedArrorwIndicatorInstance;
    private GameObject _SpawnedActiveGazeEffectInstance;
    /// <summary>
    /// Set by UpdateGazeParameters from the boss's facing; StartActiveGazeVisuals reads its
    /// ActiveEffect, so it must be set before the gaze fires.
    /// </summary>
    private GazeDirectionData _ActiveGazeData;
    private AudioSource _StageOneChargeSfx;

    public GazeDirectionData GetGazeMetadata(Direction direction)
    {
        // Returns null when no entry has this direction.
        return GazeMetadata.FirstOrDefault(g => g.GazeDirection == direction);
    }

    /// <summary>
    /// Checks every configured direction's tagged area and returns each direction whose area holds
    /// the actor, so an actor where two areas overlap is reported for both.
    /// </summary>
    public List<Direction> GetDirectionsActorIsIn(IGridActor actor)
    {
        var results = new List<Direction>();

        foreach (var data in GazeMetadata)
        {
            var spaces = _Boss.Floor.Grid.GetSpacesWithTag(data.EffectedAreaTagName).ToList();
            if (spaces.Any(s => s.OccupiedActors.Contains(actor)))
            {
                results.AddIfUnique(data.GazeDirection);
            }
        }

        return results;
    }

    public void UpdateGazeParameters()
    {
        // The gaze points where the boss faces when the ability starts; turning during the
        // two-turn charge does not change the stored direction or tag that GetTiles later reads.
        var direction = _Boss.FacingDirection;
        _ActiveGazeData = GetGazeMetadata(direction);
        _GazeDirection.Value = direction;
        _GazeTag.Value = _ActiveGazeData.EffectedAreaTagName;
    }

    public void StartGazeAnimation()
    {
        _AnimationCtrl.SetBool("EyeGaze", true);
    }

    /// <summary>
    /// Moves the eye-socket charge effect to the given stage. It always removes the current effect
    /// and any gaze sound first, then spawns PrepGazeEffects[step] parented to EyeSocket so it
    /// follows the eye. A step outside the list, such as the -1 used before firing and on Cancel,
    /// only clears.
    /// </summary>
    public void UpdateGazeEffects(int step)
    {
        this._SpawnedPrepGazeVisualEffectInstance.Fizzle();
        if (_SpawnedGazeSfx != null)
        {
            _SpawnedGazeSfx.Stop();
            Destroy(_SpawnedGazeSfx);
            _SpawnedGazeSfx = null;
        }

        if (step < 0 || step >= PrepGazeEffects.Count)
        {
            return;
        }

        _SpawnedPrepGazeVisualEffectInstance = PrepGazeEffects[step].Spawn(EyeSocket.position);

        _SpawnedPrepGazeVisualEffectInstance.transform.SetParent(EyeSocket);
    }

    /// <summary>
    /// Coroutine started when the gaze fires: it plays the trigger sound and shows the direction's
    /// active effect for half a second, then removes it and ends the EyeGaze animation that
    /// StartGazeAnimation began.
    /// </summary>
    public IEnumerator ActiveGazeEffect()
    {
        AudioHelper.PlaySfx(Sfx.SpellChargeTrigger[1]);
        StartActiveGazeVisuals();

        yield return new WaitForSeconds(.5f);

        StopActiveGazeVisuals();
        _AnimationCtrl.SetBool("EyeGaze", false);
    }

    public void StartActiveGazeVisuals()
    {
        _SpawnedActiveGazeEffectInstance = _ActiveGazeData.ActiveEffect.Spawn(EyeSocket.position);
    }

    public void StopActiveGazeVisuals()
    {
        if (_SpawnedActiveGazeEffectInstance != null)
        {
            Destroy(_SpawnedActiveGazeEffectInstance);
        }
    }

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        Sequence = new Sequencer(new[]
        {
            new IfTrue(() => CanPerformAbility())
            {
                // The two WaitTurns split the attack over turns: the first turn charges at stage
                // 0, the second shows stage 1 and telegraphs the tiles, and the attack lands after
                // the second wait.
                TrueTask = new Sequencer(new Task[]
                {
                    new PerformAction(() => OnAbilityExecuted()),
                    new PerformAction(() => UpdateGazeParameters()),
                    new PerformAction(() => StartGazeAnimation()),

                    new PerformAction(() => UpdateGazeEffects(0)),
                    new PerformAction(()=> StartStageOneChargeSfx()),
                    new WaitTurns(1),

                    new PerformAction(() => UpdateGazeEffects(1)),
                    new PerformAction(()=> StopStageOneChargeSfx()),
                    new PerformAction(()=> StartStageTwoChargeSfx()),
                    new GetTiles(_GazeEffectedSpaces, _Boss.Floor, _GazeTag),
                    new SetTileHighlight(_Boss, true, _GazeEffectedSpaces, _DamageType, _GazeDirection),
                    new WaitTurns(1),
                    new PerformAction(() => UpdateGazeEffects(-1)),
                    new PerformAction(() => StartCoroutine(ActiveGazeEffect())),
                    new PerformAction(()=> StopStageTwoChargeSfx()),
                    new SetTileHighlight(_Boss, false, _GazeEffectedSpaces, _DamageType, _GazeDirection),
                    new AttackTiles(_Boss, _GazeEffectedSpaces, DamageType.Gaze, _GazeDirection),
                })
                {
                    continueOnFail = true
                }
            }
        })
        {
            continueOnFail = false
        };
    }

    private void StartStageOneChargeSfx()
    {
        // Each charge loop fades in and out over 0.1 seconds, and the sequence stops one stage's
        // loop before starting the next.
        _StageOneChargeSfx = AudioHelper.FadeIn(Sfx.SpellChargeLoop[0], 0.1f, true);
    }

    private void StopStageOneChargeSfx()
    {
        AudioHelper.FadeOut(_StageOneChargeSfx, 0.1f, true);
    }
    
    private void StartStageTwoChargeSfx()
    {
        _StageOneChargeSfx = AudioHelper.FadeIn(Sfx.SpellChargeLoop[1], 0.1f, true);
    }

    private void StopStageTwoChargeSfx()
    {
        AudioHelper.FadeOut(_StageOneChargeSfx, 0.1f, true);
    }

    /// <summary>
    /// Cancel can be called part-way through, so each step tolerates a stage that never began; the
    /// tile list is null-checked because GetTiles may not have run yet.
    /// </summary>
    public override void Cancel()
    {
        // Cleanup any VFX
        base.Cancel();
        UpdateGazeEffects(-1);
        StopStageOneChargeSfx();
        StopStageTwoChargeSfx();

        if (_GazeEffectedSpaces != null && _GazeEffectedSpaces.Value != null)
        {
            foreach (var tile in _GazeEffectedSpaces.Value)
            {
                // Only TileBase spaces carry a telegraph to hide; other IOccupiable entries are
                // skipped.
                if (tile is TileBase)
                {
                    var tileBase = (TileBase) tile;
                    if (tileBase == null)
                    {
                        continue;
                    }

                    tileBase.HideTelegraph(_Boss);
                }
            }
        }

        // Reset here as well, because ActiveGazeEffect normally clears this flag but does not run
        // when the sequence is cut short.
        _AnimationCtrl.SetBool("EyeGaze", false);
    }
}
