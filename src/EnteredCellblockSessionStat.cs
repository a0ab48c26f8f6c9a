/// <summary>
/// Logs entry into a cellblock; ToString reads "Entered &lt;cellblock&gt;".
/// </summary>
public class EnteredCellblockSessionStat : SessionStat
{
    public CellBlockType CellBlock;
    
    public override string ToString()
    {
        return $"Entered {CellBlock.ToString()}";
    }
}
