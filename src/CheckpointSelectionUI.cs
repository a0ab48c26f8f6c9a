/*
 * Builds the checkpoint choice screen. On activation, CheckpointSelectionModule spawns one button
 * each for "Start" and "Boss". Each button's click passes its BossFloor flag to
 * CellblockTranstion.OnCheckpointFloorSelected on MasterGameStateController. Deactivation destroys
 * the buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class CheckpointSelectionItemModule : Module
{
    public Button   Button;
    public Text     TextField;
    public Image    Icon;

    public void Init(CheckpointSelectionModule.CheckPointSelectionEntry checkpointFloorEntry, Action<bool> callback)
    {
        // Each Init adds a further listener, so calling it twice on one item would report the
        // selection twice.
        Button.onClick.AddListener(() => callback(checkpointFloorEntry.BossFloor));
        TextField.text = string.Format("{0}", checkpointFloorEntry.Label);
    }
}

public class CheckpointSelectionModule : Module
{
    /// <summary>
    /// Display label paired with whether choosing it goes to the boss floor.
    /// </summary>
    public struct CheckPointSelectionEntry
    {
        public string  Label;
        public bool    BossFloor;
        public CheckPointSelectionEntry(string label, bool boss)
        {
            Label       = label;
            BossFloor   = boss;
        }
    }

    public GameObject EntryPrefab;
    public Transform  SelectionEntryContainer;
    /// <summary>
    /// Searched again on every access, so it always reflects the container's current children.
    /// </summary>
    public CheckpointSelectionItemModule[] Entries
    {
        get
        {
            return SelectionEntryContainer.GetComponentsInChildren<CheckpointSelectionItemModule>();
        }
    }


    #region Methods

    public void ClearEntries()
    {
        // Destroy takes effect at the end of the frame, but the array was captured beforehand, so
        // the loop visits every entry.
        foreach (CheckpointSelectionItemModule entry in Entries)
        {
            Destroy(entry.gameObject);
        }
    }
    void InitFloorButtonEntries(params CheckPointSelectionEntry[] checkpointEntries)
    {
        foreach (CheckPointSelectionEntry floor in checkpointEntries)
        {
            InitFloorButton(floor);
        }
    }

    void InitFloorButton(CheckPointSelectionEntry checkpointEntry)
    {
        // Passing false keeps the prefab's local layout instead of its world position under the
        // container.
        var entryInstance = Instantiate(EntryPrefab, this.SelectionEntryContainer, false);
        var entryUi = entryInstance.GetComponent<CheckpointSelectionItemModule>();
        entryUi.Init(checkpointEntry, Singleton<MasterGameStateController>.Instance.CellblockTranstion.OnCheckpointFloorSelected);
    }
    #endregion
    protected override void OnActivated()
    {
        InitFloorButtonEntries
        (
            new CheckPointSelectionEntry("Start", false),
            new CheckPointSelectionEntry("Boss", true)
        );
    }

    protected override void OnDeactivated()
    {
        ClearEntries();
    }
}
