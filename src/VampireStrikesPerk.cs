/*
 * Heals the player on hits, with a chance that grows until it procs. Each OnPlayerHitActors call
 * adds ProcIncreaseRate to the chance. A proc resets the chance to 0 and sends a trail effect
 * jumping from the first hit actor to the player. ProcHealAmount is healed only when that jump
 * completes.
 */
using Assets.Scripts.Utilites;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class VampireStrikesPerk : PerkBase
{
    public int ProcHealAmount;
    public float ProcIncreaseRate;
    public Vector3 ProcEndOffset;

    private float _ProcChance;
    private float _EffectJumpDuration = 0.3f;
    private float _EffectJumpStrength = 5.0f;

    public EffectFactory.Effect ProcTrailEffect;
    public EffectFactory.Effect ProcTriggerEffect;

    public override bool OnPlayerHitActors(List<IGridActor> hitActors, int amount)
    {
        _ProcChance += ProcIncreaseRate;

        // proc?
        var roll = UnityEngine.Random.Range(0.0f, 1.0f);
        // Procs when the roll exceeds 1 minus the chance, so the odds are about equal to the
        // chance. With a rate of 0.1, successive misses give roughly 10%, 20% and then 30%.
        if (roll > (1.0f - _ProcChance))
        {
            // First() requires hitActors to hold at least one actor.
            Proc(hitActors.First().ActorPosition);
            return true;
        }

        return false;
    }

    private void Proc(Vector3 procPosition)
    {
        var target = GameInfo.Player.CenterOfMass;
        _ProcChance = 0f;

        var trailEffect = ProcTrailEffect.Spawn(procPosition);
        trailEffect.transform.DOJump(target + ProcEndOffset, _EffectJumpStrength, 1, _EffectJumpDuration).OnComplete(() =>
        {
            // The heal is deferred to the tween's completion, so it lands as the trail reaches the
            // player.
            GameInfo.Player.HealthCtrl.HealDamage(ProcHealAmount, this);
            trailEffect.Fizzle();
        });

        var triggerEffect = ProcTriggerEffect.Spawn(target);
        triggerEffect.AttachTo(GameInfo.Player.gameObject);
    }
}
