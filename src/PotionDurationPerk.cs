/*
 * Doubles potion duration through the multiplier override. When a potion with a floor- or
 * turn-based duration is drunk, it spawns a tinted proc effect on the player, shows the perk name
 * and returns true.
 */
using UnityEngine;

public class PotionDurationPerk : PerkBase
{
    public override float PotionDurationMultiplier { get { return 2f; } }

    public override bool OnPotionDrank(PotionData potion)
    {
        if (potion.DurationType == StatusDurationType.Floor || potion.DurationType == StatusDurationType.Turns)
        {
            Singleton<EffectFactory>.Instance.Potion_Empowered_Proc.Spawn(PlayerCenterOfMass).AttachTo(PlayerGo).SetColor(potion.Tint);
            ProcPerkName();
            return true;
        }

        return false;
    }
}
