/*
 * Drops the player onto a floor built from a FloorPairingData at floor index 0; the hub variant
 * then queues a localized welcome notification when the current cell block assets provide one.
 * TransitionToFloor creates the floor, records its spawn tile as the landing tile, shifts the
 * floor under the player and sets the camera state. It then either finishes a long plunge already
 * in progress or starts a new one. It yields until the player stops plunging.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class HubFloorController : MonoBehaviour
{
    public FloorPairingData HubFloorPairingData;
    public FloorPairingData UnlockablesPairingData;

    public float PlungeDistance = 180f;
    public float FallTime = 1f;

    public IEnumerator TransitionToHubFloor(bool firstPlunge)
    {
        yield return TransitionToFloor(HubFloorPairingData, firstPlunge);
        // Runs only after the floor transition has fully finished.
        var welcomeItem = Singleton<CellBlockAssetFactory>.Instance.GetCurrentCellblockAssets().CellBlockNotification;
        if (welcomeItem != null)
        {
            Singleton<NotificationController>.Instance.AddNotification(welcomeItem, new JObject
            {
                {"Text", Singleton<localization.PlungeTextController>.Instance.GetOther("notification.welcome").text}
            }, 0f);
        }
    }

    public IEnumerator TransitionToFloor(FloorPairingData pairing, bool firstPlunge)
    {
        yield return Singleton<FloorController>.Instance.CreateFloor(0, pairing, PlungeDistance);

        FloorInfo floor = Singleton<FloorController>.Instance.NewFloor;
        
        GridPlayerController player = GameInfo.Player;
        TileBase landingTile = floor.PlayerSpawnTile;
        Singleton<MasterGameStateController>.Instance.PlungelandingTile = landingTile;
        
        floor.ShiftNewFloorToBeUnderPlayer(landingTile);

        // Sets the FirstPlunge camera only for the first plunge, otherwise FloorPlunge.
        if (firstPlunge)
        {
            CameraStateController.Instance.SetState(CameraStateType.FirstPlunge);
        }
        else
        {
            CameraStateController.Instance.SetState(CameraStateType.FloorPlunge);
        }
        
        // A player already in a long plunge is ended onto this floor instead of starting a second
        // plunge.
        if (player.IsInLongPlunge())
        {
            player.EndLongPlunge(floor, landingTile, FallTime);
            yield return new WaitWhile(() => player.IsPlunging());
        }
        else
        {
            player.PlungeToNewFloor(floor, landingTile, FallTime, firstPlunge, false);
            yield return new WaitWhile(() => player.IsPlunging());
        }
    }
}
