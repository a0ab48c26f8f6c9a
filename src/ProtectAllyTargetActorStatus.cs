/*
 * Shows a beam arc from the protector's BeamOrginTransform to this actor, plus a defensive aura.
 * It forwards incoming hits to the protector with ABSORB text.
 */
using UnityEngine;

public class ProtectAllyTargetActorStatus : ActorStatus
{
    public ProtectAllySourceActorStatus ProtectorStatusSource;
    private GameObject defensiveIdleEffect;

    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        return Singleton<EffectFactory>.Instance.ProtectAllyBeamArchEffect;
    }

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();

        // The idle effect must carry ArcTargets. Both ends are pushed 1 unit along z, and the
        // source end half a unit back on x and y.
        var archTarget = IdleEffectGo.GetComponent<ArcTargets>();
        archTarget.Source = ProtectorStatusSource.BeamOrginTransform;
        archTarget.SourceOffset = new Vector3(-.5F, -.5F, 1F);

        archTarget.Target = transform;
        archTarget.TargetOffset = Actor.CenterOfMassOffset + new Vector3(0F, 0F, 1F);

        defensiveIdleEffect = Singleton<EffectFactory>.Instance.Defensive_Persist.Spawn(Actor.CenterOfMass).AttachTo(Actor.transform);
    }

    public void UnPair()
    {
        ProtectorStatusSource = null;
        RemoveStatus();
    }

    protected override void StopStatusEffect(bool playEffects = true)
    {
        defensiveIdleEffect.Fizzle();
        ProtectorStatusSource = null;
        base.StopStatusEffect(playEffects);
    }

    /// <summary>
    /// Returns true for as long as this status exists, including after the protector link is
    /// cleared. Forwarding in AboutToTakeDamage needs that link.
    /// </summary>
    public override bool ShouldAvoidDamage()
    {
        return true;
    }

    public override void AboutToTakeDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
    {
        if (ProtectorStatusSource != null)
        {
            ProtectorStatusSource.OnProtectedAllyHit(amount, source, direction, damageType);
            ScrollingCombatText.Spawn(Actor.ActorOverheadNotificationPosition, "ABSORB", GameInfo.Instance.DamageNumberScrollDuration);
        }
    }
}
