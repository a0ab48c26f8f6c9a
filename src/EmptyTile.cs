/// <summary>
/// Tile type with no members of its own; all behaviour comes from TileBase.
/// </summary>
public class EmptyTile : TileBase
{
}
