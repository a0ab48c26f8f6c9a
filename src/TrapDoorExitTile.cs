using System.Collections;
using UnityEngine;

public class TrapDoorExitTile : TransitionTile
{
    protected override void TransitionToNextFloor() {
        Singleton<FloorController>.Instance.CurrentFloor.LeaveFloor();
    }

    protected override IEnumerator FloorFeedback() {
        if ( Singleton<DebugController>.Instance.FloorFeedback) {
            Singleton<MasterGameStateController>.Instance.OpenFeedbackWindow();
            yield return new WaitUntil(() => Singleton<MasterGameStateController>.Instance.StateMachine.State != MasterGameStateController.GameStates.FeedbackSubmission);
        }
    }

    protected virtual void Update() {
        if (_Unlocked || GameInfo.Player == null || FloorInfo.Current == null) {
            return;
        }

        //We don't want to unlock while the player is plunging (it'll break the state system)
        var hasPlayerLanded = !GameInfo.Player.IsPlunging();
        //The floor should also not have a keypickup or key in it
        var floorHasKeyPickup = FloorInfo.Current.GetComponentInChildren<KeyPickup>() != null ;
        var floorHasKeyInventoryItem = FloorInfo.Current.GetComponentInChildren<KeyInventoryItem>() != null;
        var shouldBeUnlocked = hasPlayerLanded  && !floorHasKeyPickup && !floorHasKeyInventoryItem;

        if (shouldBeUnlocked) {
            Unlock();
        }
    }

    
}
