/*
 * Streak leaderboard frame that lists every streak entry from ScoreBoardController and leaves the
 * screen on Cancel by popping the game state.
 */
using System.Collections.Generic;
using System.Linq;
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class StreakLeaderboardUiFrame : OnlineHighScoreFrame<StreakHighScoreEntry, StreakHighScoreEntryModule>
{
    protected override List<StreakHighScoreEntry> GetEntries(int startIndex, int endIndex)
    {
        // The range arguments are not used; all entries are copied into a new list.
        return ScoreBoardController.Instance.StreakHighScoreEntries.ToList();
    }
    
    public void OnInputKeyInvoked(InputKeyEntryData inputKey)
    {
        var invokedKey = inputKey.InputKey;

        switch (invokedKey)
        {
            case InputController.InputKeyType.Cancel:
                Leave();
                break;
            default:
                return;
        }
    }

    private void Leave()
    {
        MasterGameStateController.Instance.PopState();
    }
}
