/*
 * Halves the actor's animator playback speed while active, and sets it back to 1, not to any
 * earlier speed, when stopped.
 */
using UnityEngine;

public class SlowDownStatus : ActorStatus
{
    private GameObject Effect;

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();
        Actor.Animator.SetPlaybackSpeed(0.5F);
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        Actor.Animator.SetPlaybackSpeed(1F);
        Effect.Fizzle(0.5F);
        base.StopStatusEffect(playEffects);
    }
}
