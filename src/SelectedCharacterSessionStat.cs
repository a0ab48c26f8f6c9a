/*
 * Logs the chosen player avatar; ToString reads "Selected character: <avatar>".
 */
using Newtonsoft.Json.Linq;

public class SelectedCharacterSessionStat : SessionStat
{
    public PlayerAvatars Player;
    
    public override string ToString()
    {
        return $"Selected character: {Player.ToString()}";

    }
}
