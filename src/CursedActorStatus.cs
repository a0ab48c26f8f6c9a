/// <summary>
/// Adds only the curse idle effect to the base status lifecycle.
/// </summary>
public class CursedActorStatus : ActorStatus
{
    protected override EffectFactory.Effect GetIdleStatusEffect()
    {
        return Singleton<EffectFactory>.Instance.CurseIdleEffect;
    }
}
