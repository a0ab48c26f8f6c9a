/// <summary>
/// Tile status kinds; None is 0 and so the default value.
/// </summary>
public enum TileStatusTypes
{
    None,
    Portal,
    LichTransitionPortal
}
