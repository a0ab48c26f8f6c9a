/// <summary>
/// Logs a chosen cellblock; ToString reads "Selected cellblock &lt;cellblock&gt;".
/// </summary>
public class SelectedCellblockSessionStat : SessionStat
{
    public CellBlockType Cellblock;
    
    public override string ToString()
    {
        return $"Selected cellblock {Cellblock.ToString()}";
    }
}
