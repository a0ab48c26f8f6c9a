/*
 * Spawns a blinking-strikes effect at the actor when the potion status starts, attaching it only
 * when the spawn returns an object. The effect is fizzled when the status stops.
 */
using UnityEngine;

public class TeleportAttackStatus : PotionStatus
{
    private GameObject _Effect;

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();

        _Effect = Singleton<EffectFactory>.Instance.Status_BlinkingStrikes.Spawn(Actor.transform.position);

        if (_Effect != null)
        {
            _Effect.AttachTo(Actor.gameObject);
        }
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        _Effect.Fizzle();
        base.StopStatusEffect(playEffects);
    }
}
