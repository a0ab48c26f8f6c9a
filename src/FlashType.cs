/// <summary>
/// Picks the flash group in PlayScreenFlash; any value but Background uses the foreground.
/// </summary>
public enum FlashType
{
    Background,
    Foreground
}
