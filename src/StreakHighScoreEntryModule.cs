/*
 * Leaderboard row that adds the entry's streak count after the base writes placement and player
 * tag.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class StreakHighScoreEntryModule : OnlineHighScoreEntryModule<StreakHighScoreEntry>
{
    public Text StreakCount;
    
    public override void UpdateEntry(StreakHighScoreEntry entry)
    {
        base.UpdateEntry(entry);
        StreakCount.text = entry.Streaks.ToString();
    }
}
