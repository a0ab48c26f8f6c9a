/*
 * Doubles the actor's speed multiplier and animation speed and attaches a speed effect. Both are
 * reset to 1 on stop.
 */
using DG.Tweening;
using UnityEngine;

public class SpeedUpStatus : ActorStatus
{
    private GameObject Effect;

    public override int ModifiedSpeedMultiplier { get; set; }

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();

        ModifiedSpeedMultiplier = 2;
        // The multiplier is set before UpdateModifiedStats so the actor picks up the new value. On
        // stop, the same order restores 1.
        Actor.UpdateModifiedStats();
        if (Actor.Animator != null)
        {
            Actor.Animator.SetPlaybackSpeed(2F);
        }
        Effect = Singleton<EffectFactory>.Instance.SpeedUpEffect.Spawn(Actor.ActorPosition).AttachTo(Actor.gameObject).SetLocalPosition(Vector3.zero);
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        ModifiedSpeedMultiplier = 1;
        Actor.UpdateModifiedStats();
        if (Actor.Animator != null)
        {
            Actor.Animator.SetPlaybackSpeed(1F);
        }
        Effect.Fizzle(0.5F);
        base.StopStatusEffect(playEffects);
    }
}
