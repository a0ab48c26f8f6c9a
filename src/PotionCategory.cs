/// <summary>
/// Potion categories; Offensive is 0, the default, and Negative is 4.
/// </summary>
public enum PotionCategory
{
    Offensive,
    Defensive,
    Recovery,
    Utility,
    Negative
}
