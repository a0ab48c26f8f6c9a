/// <summary>
/// Adds only a persistent utility idle effect to the base status lifecycle.
/// </summary>
public class ReactiveBlinkActorStatus : ActorStatus
{
    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        return Singleton<EffectFactory>.Instance.Utility_Persist;
    }
}
