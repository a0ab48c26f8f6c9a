/// <summary>
/// Pickup kinds; NoItem is 0, so a default value holds no item.
/// </summary>
public enum PickupItemType
{
    NoItem,
    Health,
    Armor,
    Key,
    Potion,
    CheatDeath
}
