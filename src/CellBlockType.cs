/// <summary>
/// Cellblock kinds targeted by hub exits; the end-of-run summary prints the name.
/// </summary>
public enum CellBlockType
{
    None,
    Tutorial,
    IronBlocks,
    MadBlocks,
    VoidBlocks
}
