/*
 * Base leaderboard frame: activation asks the subclass for entries and spawns one row prefab per
 * entry into Container, deactivation destroys them, and while active Update scrolls the list by
 * the vertical input.
 */
using System.Collections.Generic;
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public abstract class OnlineHighScoreFrame<T, U> : Module where T : OnlineHighScoreEntry where U : OnlineHighScoreEntryModule<T>
{
    public U EntryModulePrefab;
    public RectTransform Container;
    public ScrollRect ScrollRect;

    public float ScrollSpeed = 1f;

    public List<U> SpawnedEntries = new List<U>();

    protected abstract List<T> GetEntries(int startIndex, int endIndex);

    protected override void OnActivated()
    {
        SpawnEntries(0, 10);
        base.OnActivated();
    }

    protected override void OnDeactivated()
    {
        ClearEntries();
        base.OnDeactivated();
    }

    protected virtual void Update()
    {
        if (!Active)
            return;

        var input = InputController.GetInputDirection();
        // Scaled by time: a y input of 1 with the default ScrollSpeed of 1
        // moves the whole normalized range in one second.
        ScrollRect.verticalNormalizedPosition += input.y * ScrollSpeed * Time.deltaTime;
    }

    public void ClearEntries()
    {
        foreach (var entry in SpawnedEntries)
            DestroyImmediate(entry.gameObject);
        SpawnedEntries.Clear();
    }

    protected void SpawnEntries( int startIndex, int endIndex)
    {
        foreach (var entry in GetEntries(startIndex, endIndex))
            SpawnedEntries.Add(SpawnEntry(entry));
    }

    protected U SpawnEntry(T data)
    {
        var spawnedEntry = GameObject.Instantiate<U>(EntryModulePrefab, Container);
        spawnedEntry.UpdateEntry(data);
        return spawnedEntry;
    }
}
