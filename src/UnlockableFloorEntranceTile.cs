/*
 * Entrance tile that unlocks itself once the player stops plunging. Update starts the waiting
 * coroutine only once, guarded by _StartedUnlockSequence, and leaving goes through the current
 * floor's LeaveFloor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockableFloorEntranceTile : TransitionTile
{
    void Update() {
        if (!_Unlocked && !_StartedUnlockSequence) {
            _StartedUnlockSequence = true;
            StartCoroutine(UnlockWhenPlayerLands());
        }
    }

    IEnumerator UnlockWhenPlayerLands() {
        yield return new WaitUntil(() => !GameInfo.Player.IsPlunging());
        Unlock();
    }

    protected override void TransitionToNextFloor() {
        Singleton<FloorController>.Instance.CurrentFloor.LeaveFloor();
    }
}
