/// <summary>
/// Grants armor once on start: 3 times PotencyMultiplier, truncated, so a potency of 1.5 gives 4.
/// The potion name is shown as it applies.
/// </summary>
public class ArmorPotionStatus : PotionStatus
{
    private int ArmorAmount = 3;

    protected override string ScrollingText_OnApplication
    {
        get { return Metadata.Name; }
    }

    protected override void StartStatusEffect()
    {
        base.StartStatusEffect();
        Actor.HealthCtrl.GainArmor((int)(ArmorAmount * PotencyMultiplier));
    }
}
