/*
 * Links a protector to one ally. Pair puts a Forever target status on the ally that points back
 * here, and hits on the ally are redirected to this actor through OnProtectedAllyHit. A looping
 * hum plays while paired, and Unpair, also run on stop, removes the target and fades the hum.
 */
using UnityEngine;

public class ProtectAllySourceActorStatus : ActorStatus
{
    public ProtectAllyTargetActorStatus Target;
    public Transform BeamOrginTransform;

    AudioSource _SpellHumSfx;

    public void Pair(IGridActor actor)
    {
        // Pairing the current target again does nothing. Any other actor first ends the old
        // pairing.
        if (Target != null)
        {
            if (Target.Actor == (ActorBase)actor)
            {
                return;
            }
        }

        Unpair();

        Target = actor.ApplyStatus<ProtectAllyTargetActorStatus>(source: Source, durationType: StatusDurationType.Forever);
        // This is set straight after AddComponent, before the target's Start, which reads
        // BeamOrginTransform through this reference.
        Target.ProtectorStatusSource = this;

        _SpellHumSfx = AudioHelper.PlaySfx(Sfx.SpellHum,true);
    }

    public void OnProtectedAllyHit(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
    {
        StartCoroutine(Actor.ApplyDamage(amount, source, direction, damageType));
    }

    public void Unpair()
    {
        if (Target != null)
        {
            Target.UnPair();
            Target = null;
        }

        AudioHelper.FadeOut(_SpellHumSfx, 0.1F,true);
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        Unpair();
        base.StopStatusEffect(playEffects);
    }

    public override void OnDestroy()
    {
        Unpair();
        base.OnDestroy();
    }
}
