/*
 * Logs a session start; ToString always returns "Started new session".
 */
using Newtonsoft.Json.Linq;

public class StartSessionStat : SessionStat
{
    public override string ToString()
    {
        return $"Started new session";
    }
}
