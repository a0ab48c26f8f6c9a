/// <summary>
/// Keeps a one-point damage reduction and its buff active while the player has at least one armor
/// point. It checks on acquisition and on every armor change, and returns true while active.
/// </summary>
public class HeavyMetalPerk : PerkBase
{
    private int DamageReductionAmount = 1;
    public BuffData ReducedDamageBuff;

    public override bool OnAcquired()
    {
        return CheckForProc(GameInfo.Player.HealthCtrl.ArmorPoints);
    }

    public override bool OnPlayerArmorValueChanged(MinMaxInt armor)
    {
        return CheckForProc(armor);
    }

    private bool CheckForProc(MinMaxInt armor)
    {
        if (armor.value >= 1)
        {
            StartBuff(ReducedDamageBuff, false);
            DamageReductionModifier = DamageReductionAmount;
            return true;
        }

        EndBuff(ReducedDamageBuff, false);
        DamageReductionModifier = 0;

        return false;
    }
}
