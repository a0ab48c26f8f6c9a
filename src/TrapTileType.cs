/// <summary>
/// Trap tile kinds; BlockerToggle is 0 and so the default value.
/// </summary>
public enum TrapTileType
{
    BlockerToggle,
    SpikeToggle,
    GasTrap,
    Breakaway
}
