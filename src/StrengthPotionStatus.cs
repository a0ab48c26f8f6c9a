/// <summary>
/// Adds attack and knockback scaled by potency; the int cast truncates, so 1 × 1.5 gives 1.
/// </summary>
public class StrengthPotionStatus : PotionStatus {
	public override int ModifiedAttack => (int)(StrengthModifier * PotencyMultiplier);
	public override int ModifiedKnockback => (int)(KnockbackModifier * PotencyMultiplier);

	public int StrengthModifier = 1;
	public int KnockbackModifier = 1;
}
