/// <summary>
/// Empty enum: default(TileType) is 0, which names no member at all.
/// </summary>
public enum TileType
{
}
