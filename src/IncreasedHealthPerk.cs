/// <summary>
/// Raises max health through the inherited modifier and grants armor on acquisition; removal clears
/// only the modifier.
/// </summary>
public class IncreasedHealthPerk : PerkBase
{
    public int MaxHealthIncrease = 1;
    public int GrantArmor;

    public override bool OnAcquired()
    {
        MaxHealthModifer = MaxHealthIncrease;
        Player.HealthCtrl.GainArmor(GrantArmor);

        return true;
    }

    public override bool OnRemoved()
    {
        MaxHealthModifer = 0;
        return false;
    }
}
