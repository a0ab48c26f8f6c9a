/// <summary>
/// Logs a defeated enemy type; ToString reads "&lt;type&gt; defeated".
/// </summary>
public class EnemyKilledSessionStat : SessionStat
{
    public EnemyType EnemyType;
    
    public override string ToString()
    {
        return $"{EnemyType.ToString()} defeated";
    }
}
