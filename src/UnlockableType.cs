/// <summary>
/// Unlockable kinds; Cellblock is 0, the default, and Perk is 3.
/// </summary>
public enum UnlockableType
{
    Cellblock,
    Character,
    Potion,
    Perk
}
