/// <summary>
/// Adds no behaviour beyond the base TileStatus lifetime, turn countdown and visual handling.
/// </summary>
public class BlockedEnemyMovementTileStatus : TileStatus {
	
}
