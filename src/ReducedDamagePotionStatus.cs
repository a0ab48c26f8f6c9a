/// <summary>
/// Reports an incoming damage modifier of 0.5 while active; nothing else changes.
/// </summary>
public class ReducedDamagePotionStatus : PotionStatus
{
   public override float IncommingDamageModifierPercent => 0.5f;
}
