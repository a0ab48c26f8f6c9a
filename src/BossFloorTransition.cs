/*
 * Plays a plunge from the current floor down to a newly spawned boss floor, as one coroutine the
 * caller yields on. The player starts a long plunge. The next floor is spawned and shifted under
 * the player's spawn tile while the player hangs in the air, and then the landing plays out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFloorTransition : MonoBehaviour
{
    [HideInInspector]
    private TileBase _PlungingTile;
    [HideInInspector]
    public FloorInfo NextFloor;
    [HideInInspector]
    public CellBlockType NextCellblock;

    public float PlungeHoldTime = 1;

    [SerializeField]
    private float TravelTimeBetweenFloors = 1;

    public IEnumerator TransitionToBossFloor(FloorPairingData floorPairingData)
    {
        CameraStateController.Instance.SetState(CameraStateType.CellblockTranstion);
        GridPlayerController player = GameInfo.Player;
        // The travel time is split evenly between starting and ending the plunge; with the default
        // of 1, each half takes 0.5 seconds.
        var halfPlungeTime = TravelTimeBetweenFloors / 2;
        player.StartLongPlunge(60, halfPlungeTime);
        yield return new WaitUntil(player.IsInLongPlunge);

        yield return new WaitForSeconds(PlungeHoldTime);

        var nextFloor = Singleton<FloorController>.Instance.NewFloor;

        // The boss floor is numbered one past the floor FloorController reports as new before
        // spawning.
        yield return Singleton<CellBlockController>.Instance.SpawnFloor(nextFloor.Number+1, floorPairingData);
     
        // Read again after SpawnFloor completes, so the landing uses what FloorController reports
        // once spawning is done.
        NextFloor = Singleton<FloorController>.Instance.NewFloor;
        _PlungingTile = NextFloor.PlayerSpawnTile;
        NextFloor.ShiftNewFloorToBeUnderPlayer(_PlungingTile);
        
        player.EndLongPlunge(NextFloor, _PlungingTile, halfPlungeTime);
        yield return new WaitWhile(() => player.IsPlunging());
    }
}
