/// <summary>
/// Only swaps the idle effect shown while active for the shrub effect.
/// </summary>
public class DisguisePotionStatus : PotionStatus
{
   protected override EffectFactory.Effect GetIdleStatusEffect()
   {
      return Singleton<EffectFactory>.Instance.ShrubIdleEffect;
   }
}
