/*
 * Base leaderboard row that keeps its entry for subclasses and writes the entry's placement and
 * player tag into text fields.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public abstract class OnlineHighScoreEntryModule<T> : Module where T : OnlineHighScoreEntry
{
    public Text Placement;
    public Text PlayerTag;

    protected T _Entry;

    public virtual void UpdateEntry(T entry)
    {
        _Entry = entry;
        Placement.text = entry.Placement.ToString();
        PlayerTag.text = entry.PlayerTag;
    }
}
