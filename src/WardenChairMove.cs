/*
 * A boss ability that jumps the boss onto a randomly chosen group of tagged floor spaces and
 * damages what stands there. Initialize builds a turn-based sequence. When CanPerformAbility
 * holds, it starts the slam animation, picks the spaces and highlights them for one turn. It then
 * runs ChairSlam, clears the highlight and waits RecoveryTurns. EffectedSpaces carries the chosen
 * spaces from UpdateNextMovementTiles to the highlight steps and to ChairSlam.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using UnityEngine;

public class WardenChairMove : BossAbility
{
    public List<string> PositionTags;

    FilteredRandom<string> RandomPositions;

    public override void Initialize(BlockBossController boss)
    {
        RandomPositions = new FilteredRandom<string>(PositionTags, 6);
        base.Initialize(boss);


        Sequence = new Sequencer(
            new IfTrue(()=> CanPerformAbility())
            {
                TrueTask = new Sequencer(
                    new PerformAction(() => OnAbilityExecuted()),
                    new PerformAction(() => StartReadyVisuals()),
                    new PerformAction(() => UpdateNextMovementTiles()),
                    new SetTileHighlight(_Boss, true, EffectedSpaces, DamageType.Normal),
                    new WaitTurns(1),
                    new PerformAction(() => StartExecutionVisuals()),
                    new PerformCoroutine(ChairSlam),
                    new SetTileHighlight(_Boss, false, EffectedSpaces, DamageType.Normal),
                    new WaitTurns(RecoveryTurns)
                )
                {
                    continueOnFail = true
                }
            })
        {
            continueOnFail = false
        };
    }

    string _SlamdAnimationBoolName = "Slam";

    void StartReadyVisuals()
    {
        _Boss.AnimationCtrl.SetBool(_SlamdAnimationBoolName, true);
    }

    void StartExecutionVisuals()
    {
        _Boss.AnimationCtrl.SetBool(_SlamdAnimationBoolName, false);
    }

    void UpdateNextMovementTiles()
    {
        var randomTag = RandomPositions.GetNextRandom();
        // Every space carrying the drawn tag becomes part of the landing area.
        EffectedSpaces.Value = _Boss.Floor.Grid.GetSpacesWithTag(randomTag).ToList();

    }

    public int AttackPower = 2;
    public NodeParameter<List<IOccupiable>> EffectedSpaces = new NodeParameter<List<IOccupiable>>();

    [Header("Movement")]
    public float JumpPower = 5;
    public float JumpDuration = 0.5f;
    public float LandImpactDelay = 0.1f;
    public Ease JumpEase;

    IEnumerator ChairSlam()
    {
        // The front-most space sets both where the boss lands and the point from which it faces
        // the player.
        var frontMostTaget = EffectedSpaces.Value.GetFrontMostSpace();
        var dir = frontMostTaget.GetDirectionTowards(WorldBlackBoard.PlayerSpace.Value, true);
        _Boss.AnimationCtrl.SetDirection(dir);

        // Started alongside the jump and delayed by LandImpactDelay, so the effects play near
        // landing rather than at takeoff.
        StartCoroutine(MoveSceenEffect.PlayDelay(LandImpactDelay));
        StartCoroutine(MoveShockwaveData.PlayDelay(LandImpactDelay, EffectedSpaces.Value));
        
        AudioHelper.PlaySfx(Sfx.ImpactHeavy);

        // Vacates the current spaces before jumping; the new ones are occupied on landing.
        _Boss.LeaveAll(true);
        // A single jump of height JumpPower over JumpDuration; the coroutine waits until it
        // completes.
        yield return _Boss.GraphicTranform.DOJump(
            frontMostTaget.StandPosition,
            JumpPower,
            1,
            JumpDuration
        )
            .SetEase(JumpEase)
            .WaitForCompletion();

        EffectFactory.Instance.TileImpact_Big_2x2.Spawn(_Boss.GraphicTranform.position);

        _Boss.Enter(EffectedSpaces.Value, true);

        yield return AttackHitActors(EffectedSpaces.Value);
    }

    public IEnumerator AttackHitActors(List<IOccupiable> spaces)
    {
        // Distinct keeps an actor that covers several of the spaces from being hit more than once.
        var actors = spaces.SelectMany(a => a.OccupiedActors).Distinct().ToList();
        foreach (var actor in actors)
        {   
            // Attack player
            if(actor != _Boss && actor is ActorBase)
            {
                // Each hit actor is pushed to a free space and then damaged, one actor after
                // another.
                yield return ((ActorBase)actor).PushToClosestFreeSpace();
                yield return ((ActorBase)actor).ApplyDamage(AttackPower, _Boss.gameObject, Direction.None, DamageType.Normal);
            }
        }
    }

    public ShockwaveData MoveShockwaveData;
    public ScreenEffectData MoveSceenEffect;
}
