/// <summary>
/// Logs a spared enemy type; ToString reads "&lt;type&gt; spared".
/// </summary>
public class EnemySparedSessionStat : SessionStat
{
    public EnemyType EnemyType;
    public override string ToString()
    {
        return $"{EnemyType.ToString()} spared";
    }
}
