/*
 * Drains health from the carrier to the actor taken from Source. On start it runs a coroutine
 * through GameInfo that sends jumping effect streams from the carrier toward that actor. It then
 * heals that actor by Strength and applies Strength damage to the carrier.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class LeechActorStatus : ActorStatus
{
    public int Strength = 1;
    public int NumberOfStreams = 3;

    public float DelayBetweenStreams = 0.05F;

    public float MinEffectJumpDuration = 0.3f;
    public float MaxEffectJumpDuration = 0.7f;
    public float EffectJumpStrength = 5f;

    public Color Color;

    public ActorBase SourceActor;

    protected override void StartStatusEffect()
    {
        if (Actor.ImmuneToPoison) { StopStatusEffect(); return; }

        if (Source.Is<ActorBase>())
        {
            SourceActor = (ActorBase)Source;
        }
        Proc();
        base.StartStatusEffect();
    }

    private void Proc()
    {
        GameInfo.StartChildCoroutine(ProcSequence());
    }

    private IEnumerator ProcSequence()
    {
        ActorBase sourceActor = Source.Get<ActorBase>();
        Vector3 spawnPosition = Actor.ActorPosition + Actor.CenterOfMassOffset;
        Vector3 targetPosition = sourceActor.ActorPosition + sourceActor.CenterOfMassOffset;

        // The do-while sends at least one stream even when NumberOfStreams is 0 or less. With 3
        // streams and a 0.05 s delay, the heal comes about 0.15 s after the first stream.
        int loopsLeft = NumberOfStreams;
        do
        {
            SpawnEffect(spawnPosition, targetPosition);

            yield return new WaitForSeconds(DelayBetweenStreams);

            loopsLeft--;
        }
        while (loopsLeft > 0);

        Singleton<EffectFactory>.Instance.Recovery_OnApplication_Tiny.Spawn(sourceActor.CenterOfMass);
        sourceActor.HealthCtrl.HealDamage(Strength, Source, true);
        yield return Actor.ApplyDamage(Strength, Source, Direction.None, DamageType.Normal);
    }

    private Sequence SpawnEffect(Vector3 spawnPosition, Vector3 endPosition)
    {
        var effect = Singleton<EffectFactory>.Instance.Potion_Leech_Proc.Spawn(spawnPosition);
        effect.SetColor(Color);

        // Each stream picks its own flight time between the minimum and maximum, so streams land
        // at different moments. Each one fizzles over 0.1 s when it lands.
        var jumpAnimationDuration = Random.Range(MinEffectJumpDuration, MaxEffectJumpDuration);

        return effect.transform.DOJump(endPosition, EffectJumpStrength, 1, jumpAnimationDuration)
            .OnComplete(() => effect.Fizzle(0.1f));
    }
}
