/// <summary>
/// Camera styles while playing; Static is 0 and so the default.
/// </summary>
public enum PlayingCameraStyle
{
    Static,
    Dynamic,
    Inspect
}
