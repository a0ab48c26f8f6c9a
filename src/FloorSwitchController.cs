/*
 * Per-floor store of named on/off switches, kept in a list and found by exact Id match.
 * InitializeSwitchEntry only registers a missing switch with its default state and raises no
 * event. ToggleSwitch and SetSwitch create a missing switch as inactive, change its state and then
 * raise OnSwitchStateChanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FloorSwitchController:MonoBehaviour
{
    [HideInInspector]
    public List<FloorSwitchData>    SwitchData;

    public SlowDownEffectData       SlowDownEffectData;
    //Events
    public delegate void OnSwitchStateChangedEventHandler(string switchId, bool state);
    public event OnSwitchStateChangedEventHandler OnSwitchStateChanged;

    void Awake()
    {
        SwitchData = new List<FloorSwitchData>();
    }

    public void InitializeSwitchEntry(string switchId, bool defaultState = false)
    {
        var existing = SwitchData.FirstOrDefault(e => e.Id.Equals(switchId));
        // An existing entry keeps its current state; the default applies only on first
        // registration.
        if (existing == null)
        {
            existing = new FloorSwitchData
            {
                Id = switchId,
                Active = defaultState
            };
            SwitchData.Add(existing);
        }
    }

    private FloorSwitchData GetOrInitalizeFloorSwitch(string switchId)
    {
        FloorSwitchData existing = SwitchData.FirstOrDefault(e => e.Id.Equals(switchId));
        if (existing == null)
        {
            existing = new FloorSwitchData
            {
                Id = switchId
            };
            SwitchData.Add(existing);
        }
        return existing;
    }

    public void ToggleSwitch(string switchId)
    {
        // Null or empty ids are ignored and raise no event.
        if (string.IsNullOrEmpty(switchId))
            return;

        var existing = GetOrInitalizeFloorSwitch(switchId);
        // Example: toggling an unknown "A" creates it inactive, flips it to true and raises ("A",
        // true).
        existing.Active = !existing.Active;

        if (OnSwitchStateChanged != null)
            OnSwitchStateChanged(existing.Id, existing.Active);
    }

    public void SetSwitch(string switchId, bool active)
    {
        if (string.IsNullOrEmpty(switchId))
            return;

        var existing = GetOrInitalizeFloorSwitch(switchId);
        existing.Active = active;

        if (OnSwitchStateChanged != null)
            OnSwitchStateChanged(existing.Id, existing.Active);
    }
}

public class FloorSwitchData
{
    public string Id;
    public bool Active;
}
