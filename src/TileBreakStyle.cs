/// <summary>
/// Ways a tile breaks; FlyUp is 0 and so the default.
/// </summary>
public enum TileBreakStyle
{
    FlyUp,
    FallDown
}
