/// <summary>
/// On acquisition, sets the player's poison immunity and starts its buff. On removal, clears the
/// immunity.
/// </summary>
public class PoisonImmunityPerk : PerkBase
{
    public override bool OnAcquired()
    {
        StartBuff(Data.BuffData, false);
        GameInfo.Player.ImmuneToPoison = true;

        return true;
    }

    public override bool OnRemoved()
    {
        GameInfo.Player.ImmuneToPoison = false;
        return base.OnRemoved();
    }
}
