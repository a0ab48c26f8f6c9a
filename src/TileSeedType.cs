/// <summary>
/// Tile seed kinds; EMPTY is 0, the default, and TRAP is 7.
/// </summary>
public enum TileSeedType
{
    EMPTY,
    BLANK,
    NORMAL,
    PLAYER_SPAWN,
    ENEMY_SPAWN,
    EXIT,
    SWITCH,
    TRAP
}
