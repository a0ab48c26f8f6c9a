/// <summary>
/// Kinds of placed objects; None is 0 and so the default, the rest follow in order.
/// </summary>
public enum PlacedObjectType
{
    None,
    GameObject,
    FloorKey_Pickup,
    HealthRecovery_Pickup,
    Potion_Pickup,
    Armor_Pickup,
    Destructable_Object,
    PerkLookup,
    PotionLookup,
    PerkDeposit,
    PerkWithdrawl,
    CagedPrisoner,
    StreakLeaderboard
}
