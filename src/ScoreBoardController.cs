/*
 * Keeps a local copy of the streak high-score board and uploads new streak entries through
 * PlungeStreakServerProvider. UpdateFromServer fetches one page of entries and replaces
 * StreakHighScoreEntries only when the server answers OK. UpdatePlayerStreak turns each pending
 * Streak into a StreakHighScoreEntry, uploads it, drops it from the saved pending list once the
 * server took it, and then refetches the board, so the local list follows each upload.
 * UploadMockData pushes a fixed set of sample entries. All server calls run as coroutines on this
 * singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _DataPersistance.Plunge.Online;
using _ServerCom;
using Newtonsoft.Json.Linq;
using static _DataPersistance.StreakStat;
using UnityEngine;

public class ScoreBoardController : Singleton<ScoreBoardController>
{
    /// <summary>
    /// Holds the last page received, and stays as it was when a fetch fails.
    /// </summary>
    public List<StreakHighScoreEntry> StreakHighScoreEntries;
    
    public string PlayerTag = "Player";
    /// <summary>
    /// Start and Count are passed unchanged to GetStreakEntries as the page request; Count defaults
    /// to 100.
    /// </summary>
    public int Start;
    public int Count = 100;
    /// <summary>
    /// Suffix for generated tags: each uploaded streak takes the current value and then increments
    /// it, so the first two become "Player_0" and "Player_1".
    /// </summary>
    public int playerCounter = 0;
    public IEnumerator UpdateFromServer()
    {
        Action<ServerProviderResult<List<StreakHighScoreEntry>>> act = res =>
        {
            if (res.Status == ServerProviderStatus.OK)
            {
                StreakHighScoreEntries = res.Content;
            }
        };
        yield return Singleton<PlungeStreakServerProvider>.Instance.GetStreakEntries(Start, Count, act);
    }

    public void UpdatePlayerStreak(List<Streak> pendingStreaks)
    {
        foreach (var streak in pendingStreaks)
        {
            // Each streak gets its own coroutine, so uploads run concurrently. Unity runs a new
            // coroutine up to its first yield at once, so tag numbers follow list order.
            StartCoroutine(UpdatePlayerStreak(streak));
        }
    }
    private IEnumerator UpdatePlayerStreak(Streak entry)
    {
        // A null entry is skipped without using up a counter value.
        if (entry == null) yield break;
        string streakId = entry.StreakId;
        var streakEntry = new StreakHighScoreEntry()
        {
            StreakId = streakId, StreakEndTime = entry.StreakEndTime, Streaks = entry.Count, PlayerTag = PlayerTag + "_" + playerCounter++
        };
        Action<ServerProviderResult<JObject>> act = res =>
        {
            if (res.Status == ServerProviderStatus.OK)
            {
                ProgressController.Instance.GetStat<_DataPersistance.StreakStat>().PendingServerUpdates.Remove(entry);
            }
        };
        yield return Singleton<PlungeStreakServerProvider>.Instance.PutStreakEntry(streakEntry, act);
        // The refetch starts after the upload returns, whatever its status, so several streaks
        // lead to one refetch each.
        StartCoroutine(UpdateFromServer());
    }

    public void UploadMockData()
    {
        Action<ServerProviderResult<JObject>> act = res =>
        {
            if (res.Status == ServerProviderStatus.OK)
            {
            }
        };
        foreach (var streakEntry in MockData())
        {
            StartCoroutine(Singleton<PlungeStreakServerProvider>.Instance.PutStreakEntry(streakEntry, act));
        }
    }

    /// <summary>
    /// Ten sample entries with streaks from 10 down to 1, all dated today, each with a fresh Guid
    /// id.
    /// </summary>
    private List<StreakHighScoreEntry> MockData()
    {
        return new List<StreakHighScoreEntry>()
        {
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 10, PlayerTag = "SSJSephiroth69"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 9, PlayerTag = "<<BuffedR3flux>>"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 8, PlayerTag = "xXBadRebelXx"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 7, PlayerTag = "UnƌercoverM0nol1th"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 6, PlayerTag = "SolïdPwner"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 5, PlayerTag = "ElectroMaelstrom"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 4, PlayerTag = "BrutalPanzer"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 3, PlayerTag = "NeȼroArɱor"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 2, PlayerTag = "TranquilZephyr"},
            new StreakHighScoreEntry() { StreakEndTime = DateTime.Today, StreakId = Guid.NewGuid().ToString(), Streaks = 1, PlayerTag = "-=UrbanꞦîngl3ader=-"}
        };
    }
}
