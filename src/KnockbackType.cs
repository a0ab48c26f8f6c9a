/// <summary>
/// Knockback styles; Slide is 0, the default, and Jump is 2.
/// </summary>
public enum KnockbackType
{
    Slide,
    Popup,
    Jump
}
