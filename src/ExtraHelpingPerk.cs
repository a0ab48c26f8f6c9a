/// <summary>
/// Adds a fixed MeatModifierAmount to meat recovery through a property override.
/// </summary>
public class ExtraHelpingPerk : PerkBase
{
    public int MeatModifierAmount = 1;

    public override int MeatRecoveryModifier
    {
        get { return MeatModifierAmount; }
    }
}
