/*
 * Singleton that spawns each new floor below the player, keeps the live floors in a small ring
 * buffer and raises events when a floor is cleared, a door is unlocked or a new floor is reached.
 * CreateFloor chooses between a copy of an authored prefab and a template floor seeded at runtime
 * by a FloorSeed picked from the plan's FloorType. Both paths register the result through
 * AddFloor, which calls Fizzle on whatever floor held the reused slot. Initialize must run before
 * any floor is added, since it allocates the buffer and resets the index.
 */
using System.Collections;
using UnityEngine;

public class FloorController : Singleton<FloorController>
{
    public float floorHeight = 20f;
    public float FloorFizzleTime = 2f;
    public GameObject FloorTemplateAsset;
    public Transform FloorContainerTransform;

    //Events
    public delegate void DoorUnlockedEventhander(FloorInfo floor);
    public event DoorUnlockedEventhander OnDoorUnlocked;

    public delegate void FloorClearedEventHandler(FloorInfo floor, bool skipped = false);
    public event FloorClearedEventHandler OnFloorCleared;

    public delegate void NewFloorReachedEventHandler(FloorInfo floor);
    public event NewFloorReachedEventHandler OnNewFloorReached;

    /// <summary>
    /// Returns null before Initialize or when the index lies beyond the buffer. After AddFloor it
    /// is the same object as NewFloor.
    /// </summary>
    public FloorInfo CurrentFloor
    {
        get
        {
            if (floors == null || floors.Length <= floorIndex)
                return null;
            return floors[floorIndex];
        }
    }

    /// <summary>
    /// Size of the floor ring buffer; at 1 only the newest floor is kept.
    /// </summary>
    private int floorsToKeep = 1;
    public FloorInfo NewFloor;
    private FloorInfo[] floors;
    private int floorIndex;

    private void AddFloor(FloorInfo floor)
    {
        NewFloor = floor;
        // Advances the slot index modulo the buffer size. With floorsToKeep = 1, (0 + 1) % 1 = 0,
        // so slot 0 is reused and the floor already in it is fizzled, passing FloorFizzleTime.
        floorIndex = (floorIndex + 1) % floorsToKeep;
        var oldFloor = floors[floorIndex];
        if (oldFloor != null)
            oldFloor.gameObject.Fizzle(FloorFizzleTime, 0f, true);
        floors[floorIndex] = floor;
    }

    public void Initialize()
    {
        //Clear Out old floors
        if(floors != null)
        {
            foreach(var floor in floors)
            {
                if (floor == null)
                    continue;
                // Leftover floors are fizzled with 0 in place of FloorFizzleTime before the buffer
                // is reallocated and the index reset.
                floor.gameObject.Fizzle(0f, 0f, true);
            }
        }
        floors = new FloorInfo[floorsToKeep];
        floorIndex = 0;
    }

    public void FloorCleared(FloorInfo floor)
    {
        Debug.Log("Floor Cleared");
        if (OnFloorCleared != null)
            OnFloorCleared(floor);
    }

    public void UnlockNextFloor(float animationDelay)
    {
        // Only the first trap door under the current floor is unlocked, and the event is raised
        // whether or not one was found.
        var trapDoor = CurrentFloor.GetComponentInChildren<TrapDoorExitTile>();
        if (trapDoor != null)
            trapDoor.Unlock(animationDelay);

        if (OnDoorUnlocked != null)
            OnDoorUnlocked(CurrentFloor);
    }

    private Vector3 GetNewFloorWorldLocation(float floorHeight)
    {
        // Example: a player at y = 0 with floorHeight 20 gives a spawn point at y = -20 with the
        // same x and z.
        return GameInfo.Player.transform.position + (Vector3.down * floorHeight);
    }

    public IEnumerator CreateFloor(int floorNumber, FloorPairingData floorPairingData)
    {
        yield return CreateFloor(floorNumber, floorPairingData, floorHeight);
    }

    public IEnumerator CreateFloor(int floorNumber, FloorPairingData floorPairingData, float floorHeight)
    {
        Vector3 spawnLocation = GetNewFloorWorldLocation(floorHeight);

        if (floorPairingData.UseAuthoredFloor)
        {
            // SpawnAuthoredFloor runs synchronously; its FloorInfo is what gets yielded.
            yield return SpawnAuthoredFloor(floorNumber, floorPairingData.AuthoredFloorPrefab, spawnLocation, floorPairingData.name);
        }
        else
        {
            yield return SpawnFloor(floorNumber, floorPairingData, spawnLocation, floorPairingData.name);
        }
    }

    public FloorInfo SpawnAuthoredFloor(int floorNumber, GameObject authoredFloorPrefab, Vector3 location, string name)
    {
        var floor = Instantiate(authoredFloorPrefab, location, Quaternion.identity);
        floor.transform.SetParent(FloorContainerTransform);
        floor.name = string.Format("[{0}] {1}", floorNumber, name);
        var floorInfo = floor.GetComponent<FloorInfo>();
        floorInfo.Number = floorNumber;
        AddFloor(floorInfo);
        return floorInfo;
    }

    public IEnumerator SpawnFloor(int floorNumber, FloorPairingData floorPairingData, Vector3 location, string name)
    {
        var floor = Instantiate(FloorTemplateAsset, location, Quaternion.identity);
        floor.transform.SetParent(FloorContainerTransform);
        floor.name = string.Format("[{0}] {1}", floorNumber, name);
        var grid = floor.GetComponent<Grid>();
        FloorSeed seed = null;

        switch (floorPairingData.FloorPlan.FloorType)
        {
            case FloorType.Normal:
                Logger.Debug("Initializing Normal floor");
                seed = floor.AddComponent<NormalFloorSeed>();
                break;
            case FloorType.EndBlockBoss:
                Logger.Debug("Initalizing Block Boss floor");
                seed = floor.AddComponent<BlockBossFloorSeed>();
                break;
            // Mask plans end the coroutine here, before any FloorInfo is registered or seeded.
            case FloorType.Mask:
                Logger.Error("Mask type floor plans cannot be used to seed initial floors");
                yield break;
        }

        var floorInfo = grid.gameObject.GetComponent<FloorInfo>();
        floorInfo.Number = floorNumber;
        // The floor is registered before seeding, so CurrentFloor already points at it while the
        // seed's coroutine runs.
        AddFloor(floorInfo);

        yield return seed.Intialize(floorPairingData);
    }

    public void NewFloorReached()
    {
        if (OnNewFloorReached != null)
            OnNewFloorReached(CurrentFloor);
    }

}
