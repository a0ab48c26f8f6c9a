/// <summary>
/// Kinds of damage passed to ApplyDamage, which defaults to Normal.
/// </summary>
public enum DamageType
{
    Normal,
    Poison,
    Burn,
    Gaze,
    Massive,
    Molten,
    Slam,
    Blocked
}
