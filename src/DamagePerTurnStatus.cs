/*
 * Poisons an actor. At each turn end, while the actor is alive and the duration has dropped below
 * its starting value, it plays a hit sound and effect and applies DamagePerTurn poison damage.
 */
using DG.Tweening;
using UnityEngine;

public class DamagePerTurnStatus : ActorStatus
{
    public int DamagePerTurn = 1;

    private int _StartingDuration;

    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        return Singleton<EffectFactory>.Instance.Status_Poison;
    }

    protected override void StartStatusEffect()
    {
        if (Actor.ImmuneToPoison) { StopStatusEffect(); return; }

        // The extra point covers the skipped first tick. With duration 2 on Turns, the start is 3:
        // the first turn end deals nothing and drops it to 2, and the next two each deal damage.
        DurationLeft += 1;
        _StartingDuration = DurationLeft;

        base.StartStatusEffect();
    }

    protected override void Instance_OnTurnEndEvent(int turnNumber)
    {
        if (Actor != null && Actor.IsDieing() == false)
        {
            if (DurationLeft != _StartingDuration)
            {
                AudioHelper.PlaySfx(GameInfo.SfxLibrary.PlayerHitByPoison);
                Singleton<EffectFactory>.Instance.PoisonImpact.Spawn(Actor.CenterOfMass).AttachTo(Actor.gameObject);
                GameInfo.StartChildCoroutine(Actor.ApplyDamage(DamagePerTurn, Source, Direction.None, DamageType.Poison));
            }
        }

        base.Instance_OnTurnEndEvent(turnNumber);
    }
}
