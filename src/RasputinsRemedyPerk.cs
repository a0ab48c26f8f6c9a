/// <summary>
/// Flags negative potion effects to be ignored and starts its buff on acquisition. On drinking a
/// Negative-category potion, it plays a tinted proc effect and shows the perk name, returning true
/// only in that case.
/// </summary>
public class RasputinsRemedyPerk : PerkBase
{
    public override bool ShouldIgnoreNegativePotionEffects { get { return true; } }

    public override bool OnAcquired()
    {
        StartBuff(Data.BuffData, false);

        return base.OnAcquired();
    }

    public override bool OnPotionDrank(PotionData potion)
    {
        if (potion.Category == PotionCategory.Negative)
        {
            Singleton<EffectFactory>.Instance.Potion_Empowered_Proc.Spawn(PlayerCenterOfMass).AttachTo(PlayerGo).SetColor(potion.Tint);
            ProcPerkName();
            return true;
        }

        return false;
    }
}
