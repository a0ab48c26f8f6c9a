/// <summary>
/// Three floor kinds; Normal, being zero, is the enum's default value.
/// </summary>
public enum FloorType
{
    Normal,
    EndBlockBoss,
    Mask
}
