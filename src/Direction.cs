/// <summary>
/// Directions for facing, damage and directional effects; ApplyDamage defaults to None.
/// </summary>
public enum Direction
{
    NorthEast,
    NorthWest,
    SouthEast,
    SouthWest,
    None,
    North,
    East,
    South,
    West,
    Any
}
