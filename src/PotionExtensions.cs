/*
 * Extension helpers that read shared data from the PotionStore singleton: whether a potion type
 * counts as revealed, which asset describes a type, and which colour a potion category uses.
 */
using System.Linq;
using UnityEngine;

public static class PotionExtensions
{
    public static bool IsRevealed(this PotionType type)
    {
        // Owning any HeavyDrinker perk makes every type count as revealed, whatever
        // RevealedPotions holds.
        return Singleton<PerkStore>.Instance.Perks.Any(p => p is HeavyDrinker) || Singleton<PotionStore>.Instance.RevealedPotions.Contains(type);
    }

    public static PotionData GetAsset(this PotionType type)
    {
        // Returns null when no asset has this type.
        return Singleton<PotionStore>.Instance.PotionAssets.FirstOrDefault(p => p.Type.Equals(type));
    }

    public static Color GetColor(this PotionCategory type)
    {
        switch (type)
        {
            case PotionCategory.Defensive:
                return Singleton<PotionStore>.Instance.DefensiveColor;
            case PotionCategory.Offensive:
                return Singleton<PotionStore>.Instance.OffensiveColor;
            case PotionCategory.Recovery:
                return Singleton<PotionStore>.Instance.RecoveryColor;
            case PotionCategory.Utility:
                return Singleton<PotionStore>.Instance.UtilityColor;
            case PotionCategory.Negative:
                return Singleton<PotionStore>.Instance.NegativeColor;
            default:
                // Categories without a case here fall back to white.
                return Color.white;
        }
    }
}
