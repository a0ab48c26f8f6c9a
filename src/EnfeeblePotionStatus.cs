/// <summary>
/// Applies an attack modifier of -10 and shows the negative persistent idle effect.
/// </summary>
public class EnfeeblePotionStatus : PotionStatus
{
   public override int ModifiedAttack => -10;

   protected override EffectFactory.Effect GetIdleStatusEffect()
   {
      return Singleton<EffectFactory>.Instance.Negative_Persist;
   }
}
