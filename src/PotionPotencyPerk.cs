/// <summary>
/// Doubles potion effectiveness. For potions marked EffectedByPotency, it plays a tinted proc
/// effect on the player and shows the perk name.
/// </summary>
public class PotionPotencyPerk : PerkBase
{
    public override float PotionEffectivenessMultiplier { get { return 2f; } }

    public override bool OnPotionDrank(PotionData potion)
    {
        if (potion.EffectedByPotency)
        {
            Singleton<EffectFactory>.Instance.Potion_Empowered_Proc.Spawn(PlayerCenterOfMass).AttachTo(PlayerGo).SetColor(potion.Tint);
            ProcPerkName();
            return true;
        }

        return false;
    }
}
