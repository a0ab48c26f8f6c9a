/*
 * Teleports the player to a freshly spawned floor that has the same number as the current one. The
 * floor is shifted so its player spawn tile lies under the player, and that tile is stored as the
 * landing tile on MasterGameStateController. The new floor is announced, and control returns only
 * after the fading teleport move finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorTeleportTranstion : MonoBehaviour
{
    [HideInInspector]
    private TileBase _teleportingTile;
    [HideInInspector]
    public FloorInfo NextFloor;

    private FloorInfo PrevFloor;

    public IEnumerator FloorTeleportTransitionFlow(FloorPairingData floorPairing)
    {
        var player = GameInfo.Player;
        
        // Keeps the floor from the previous teleport before NextFloor is overwritten.
        PrevFloor = NextFloor;

        yield return Singleton<CellBlockController>.Instance.SpawnFloor(Singleton<FloorController>.Instance.CurrentFloor.Number, floorPairing);

        NextFloor = Singleton<FloorController>.Instance.NewFloor;
        player.TeleportToFloor(NextFloor);

        _teleportingTile = NextFloor.PlayerSpawnTile;

        Singleton<MasterGameStateController>.Instance.PlungelandingTile = _teleportingTile;

        NextFloor.ShiftNewFloorToBeUnderPlayer(_teleportingTile);

        yield return player.TeleportMove(_teleportingTile, player.FacingDirection, true, false, false, global::PortalController.TeleportTransitionStyle.fade);

        MessageController.SendMessage("newFloor");
        Singleton<PerkStore>.Instance.OnFloorReached(NextFloor);
        
        Singleton<FloorController>.Instance.NewFloorReached();

        player.RegainControl();
    }
}
