/*
 * When the player's armor drops to zero from a nonzero value, it stuns and damages every
 * attackable enemy on the current floor and sends a shard effect from the player to each one. The
 * previous armor value is recorded on acquisition and after every armor change, so staying at zero
 * does not proc again.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ShrapnelPerk : PerkBase
{
    private int _PrevArmorValue;
    public Vector3 SpawnOffset = new Vector3(0, 3, 0);
    public Vector3 ImpactOffset = new Vector3(0, 3, 0);
    public float ProcTrailTravelDuration = .6f;
    public int StunDuration;
    public int Damage;
    public EffectFactory.Effect ProcShardEffect;
    public EffectFactory.Effect ProcSpawnEffect;
    public EffectFactory.Effect ProcImpactEffect;

    public override bool OnAcquired()
    {
        _PrevArmorValue = GameInfo.Player.HealthCtrl.ArmorPoints.value;

        return base.OnAcquired();
    }

    public override bool OnPlayerArmorValueChanged(MinMaxInt armor)
    {
        // Going from 1 to 0 procs, going from 0 to 0 does not, and any value at or below zero
        // counts as broken.
        var shouldProc = armor.value <= 0 && _PrevArmorValue != 0;
        if (shouldProc)
        {
            Proc();
        }
        _PrevArmorValue = armor.value;
        return shouldProc;
    }

    private void Proc()
    {
        ProcPerkName();
        var spawnPos = GameInfo.Player.CenterOfMass;
        ProcSpawnEffect.Spawn(spawnPos);

        foreach (var enemy in Singleton<FloorController>.Instance.CurrentFloor.Enemies.Where(e => e.CanBeAttacked))
        {
            Proc(enemy, spawnPos);
        }
    }

    private void Proc(ActorBase actor, Vector3 spawnPos)
    {
        ActorStatusFactory.ApplyStatus<StunnedStatus>(actor, this, StatusDurationType.Turns, StunDuration);
        StartCoroutine(actor.ApplyDamage(Damage, GameInfo.Player, Direction.None, DamageType.Normal));

        var travelingEffectInstance = ProcShardEffect.Spawn(spawnPos);

        var impactPosition = actor.ActorPosition + ImpactOffset;
        // Stun and damage start immediately. The shard only tweens toward the enemy, and when it
        // arrives it fizzles and the impact effect spawns at the offset position.
        travelingEffectInstance.transform.DOMove(impactPosition, ProcTrailTravelDuration).OnComplete(() =>
        {
            travelingEffectInstance.Fizzle();
            ProcImpactEffect.Spawn(impactPosition);
        });
    }
}
