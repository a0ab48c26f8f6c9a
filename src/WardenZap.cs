/*
 * Boss ability that strikes the ring of spaces within Range of any tile the boss occupies, leaving
 * out the boss's own tiles. It is refused if the boss occupies no spaces. Otherwise it highlights
 * the ring for one turn with the wand raised. It then beams and damages every attackable actor in
 * the ring, or plays a shock effect at the anchor when nothing is there. Finally it holds for
 * ZapHoldDuration and waits RecoveryTurns.
 */
using UnityEngine;
using System;
using System.Collections;
using Assets.Scripts.Utilites;
using MonsterLove.StateMachine;
using System.Collections.Generic;
using System.Linq;
public class WardenZap : BossAbility{
    public Transform SpawnAnchor;
    public int AttackPower = 2;
    public float Range = 1f;
    public float ZapHoldDuration = 2f;

    public EffectFactory.Effect SpawnEffect;
    public LichZapBeamEffect ZapEffectPrefab;
    public EffectFactory.Effect ShockEffect;

    string _WandAnimationBoolName = "Wand";

    NodeParameter<List<IOccupiable>> _EffectedSpaces = new NodeParameter<List<IOccupiable>>();

    public override bool CanPerformAbility()
    {
        return base.CanPerformAbility() && _Boss.OccupiedSpaces.Any();
    }

    public override void Initialize(BlockBossController boss)
    {
        base.Initialize(boss);

        // The list is created once and reused; UpdateEffectSpaces clears and refills it, so the
        // highlight tasks keep the same reference.
        _EffectedSpaces.Value = new List<IOccupiable>();

        Sequence = new Sequencer(
            new IfTrue(CanPerformAbility)
            {
                TrueTask = new Sequencer(
                // Wait and Indicate
                new PerformAction(() => OnAbilityExecuted()),
                new PerformAction(() => StartReadyVisuals()),
                new PerformAction(() => UpdateEffectSpaces()),
                new SetTileHighlight(_Boss, true, _EffectedSpaces),
                new WaitTurns(1),
                new PerformAction(() => StartExecutionVisuals()),
                new SetTileHighlight(_Boss, false, _EffectedSpaces),
                //Execute
                new PerformCoroutine(() => PerformZap()),
                // Cool Down
                new WaitTurns(RecoveryTurns)
                )
                { continueOnFail = true }
            })
        { continueOnFail = false };
    }

    private void UpdateEffectSpaces()
    {
        // Example for a boss on four tiles: each occupied tile adds the spaces within Range of it,
        // each added only once, and then the four boss tiles are removed, leaving spaces around
        // the boss but not under it.
        _EffectedSpaces.Value.Clear();
        foreach (var space in _Boss.OccupiedSpaces)
        {
            var spaces = space.GetSpacesInRadius(Range);

            spaces.ForEach(s => _EffectedSpaces.Value.AddIfUnique(s));
        }

        _Boss.OccupiedSpaces.ForEach(s => _EffectedSpaces.Value.SafeRemove(s));
    }

    private void StartReadyVisuals()
    {
        _Boss.AnimationCtrl.SetBool(_WandAnimationBoolName, true);
    }

    private void StartExecutionVisuals()
    {
        _Boss.AnimationCtrl.SetBool(_WandAnimationBoolName, false);
    }

    IEnumerator PerformZap()
    {
        AudioHelper.PlaySfx(Sfx.Beams, 1, false);

        // The query is lazy, so Any and the foreach each enumerate the current occupants. Every
        // target gets its own coroutine, so beams and damage run in parallel.
        IEnumerable<IGridActor> actorInRange = _EffectedSpaces.Value.SelectMany(s => s.OccupiedActors).Where(a => a.CanBeAttacked);
        if (actorInRange.Any())
        {
            foreach (var target in actorInRange)
            {
                // seperate to separate coroutines for better animation control, instead of trying to sync up the root fire and child effects.
                StartCoroutine(PlayZapEffect(target as ActorBase, ZapHoldDuration));
            }
        }
        else
        {
            ShockEffect.Spawn(SpawnAnchor.position);
        }

        AudioHelper.PlaySfx(Sfx.Zap);
        // This wait runs no matter what the per-target coroutines are doing, since they run on
        // their own.
        yield return new WaitForSeconds(ZapHoldDuration);
    }


    IEnumerator PlayZapEffect(ActorBase target, float duration)
    {
        var zapEffect = Instantiate(ZapEffectPrefab);
        zapEffect.StartOffset = Vector3.zero;
        // The beam runs from the anchor to the target's centre of mass.
        zapEffect.EndOffset = target.CenterOfMassOffset;

        yield return target.ApplyDamage(AttackPower, _Boss, Direction.None, DamageType.Normal);
        yield return zapEffect.PlayZap(SpawnAnchor, target.transform, duration);

        yield return new WaitForSeconds(ZapHoldDuration);
        Destroy(zapEffect.gameObject);
    }
}
