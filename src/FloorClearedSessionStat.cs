/// <summary>
/// Logs a cleared floor; floor 3 reads "Cleared floor &lt;cellblock&gt;-3".
/// </summary>
public class FloorClearedSessionStat : SessionStat
{
    public CellBlockType CellBlockType;
    public int FloorNumber;

    public override string ToString()
    {
        return $"Cleared floor {CellBlockType.ToString()}-{FloorNumber}";
    }
}
