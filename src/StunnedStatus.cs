/// <summary>
/// Interrupts a non-player actor and shows a stun idle effect. On a GridPlayerController it removes
/// itself before starting anything.
/// </summary>
public class StunnedStatus : ActorStatus
{
    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        return Singleton<EffectFactory>.Instance.StunIdleEffect;
    }

    protected override void StartStatusEffect()
    {
        if (Actor is GridPlayerController)
        {
            RemoveStatus();
            return;
        }

        base.StartStatusEffect();
        Actor.Interrupt();
    }
}
