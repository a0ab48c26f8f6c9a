/// <summary>
/// Sets the modified range to 2 and shows the long-range idle effect.
/// </summary>
public class LongRangePotionStatus : PotionStatus
{
   public override int ModifiedRange => 2;

   protected override EffectFactory.Effect GetIdleStatusEffect()
   {
      return Singleton<EffectFactory>.Instance.LongRangeIdleEffect;
   }
}
