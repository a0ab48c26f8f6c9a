/*
 * Moves the player into a new cellblock by plunging onto its first floor, along one of two paths
 * chosen by ProgressController's checkpoint setting. Without checkpoints, the cellblock is set up
 * and the player plunges straight down. With checkpoints, the player starts a long free fall and a
 * selection UI appears. The coroutine then waits until OnCheckpointFloorSelected records a choice,
 * and only then spawns that floor and ends the fall. _SelectedCheckpoint is the state linking the
 * UI callback to InitCellblock's choice of floor.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class CellblockTransition : MonoBehaviour
{
    [HideInInspector]
    private TileBase _PlungingTile;
    [HideInInspector]
    public FloorInfo NextFloor;
    [HideInInspector]
    public CellBlockType NextCellblock;

    [SerializeField]
    private float TravelTimeBetweenFloors = 1;
    public float PlungeDistance = 120;

    private CheckpointType _SelectedCheckpoint;

    public IEnumerator TransitionToCellblock(CellBlock cellBlock, bool hardmard, bool firstPlunge)
    {
        // Reset on every transition so a choice from an earlier cellblock cannot end the wait
        // below or pick the floor.
        _SelectedCheckpoint = CheckpointType.None;
        if (!Singleton<ProgressController>.Instance.EnableCheckpoints)
        {
            yield return NormalCellblockPlunge(cellBlock, hardmard, firstPlunge);
        }
        else
        {
            yield return StartFreeFallTransition();
            Singleton<CheckpointSelectionUiController>.Instance.SetVisable(true);
            // Checked each frame; only OnCheckpointFloorSelected sets a value other than None.
            yield return new WaitWhile(() => _SelectedCheckpoint == CheckpointType.None);
            Singleton<CheckpointSelectionUiController>.Instance.SetVisable(false);
            yield return FinishFreeFallTransion(cellBlock, hardmard);
        }
        
        PostPlunge();
    }

    public IEnumerator StartFreeFallTransition()
    {
       
        CameraStateController.Instance.SetState(CameraStateType.FloorPlunge);
        NextFloor = null;
        MessageController.SendMessage("newFloor");
        GridPlayerController player = GameInfo.Player;
        // Only half the travel time is used to start the fall; FinishFreeFallTransion spends the
        // other half on the landing.
        player.StartLongPlunge(60, TravelTimeBetweenFloors / 2);
        yield return new WaitUntil(player.IsInLongPlunge);
    }

    public IEnumerator NormalCellblockPlunge(CellBlock cellBlock, bool hardmard, bool firstPlunge)
    {
        GridPlayerController player = GameInfo.Player;
        
        yield return InitCellblock(cellBlock, hardmard);
        // NextFloor and _PlungingTile are filled in by InitCellblock just above, so it must finish
        // first.
        player.PlungeToNewFloor(NextFloor, _PlungingTile, TravelTimeBetweenFloors, firstPlunge);
        yield return new WaitWhile(() => player.IsPlunging());
    }

    public IEnumerator FinishFreeFallTransion(CellBlock cellBlock, bool hardmard)
    {
        GridPlayerController player = GameInfo.Player;
        yield return InitCellblock(cellBlock, hardmard);
        player.EndLongPlunge(NextFloor, _PlungingTile, TravelTimeBetweenFloors / 2);
        yield return new WaitWhile(() => player.IsPlunging());
    }

    private IEnumerator InitCellblock(CellBlock cellBlock, bool hardmard)
    {
        Singleton<CellBlockController>.Instance.InitializeCellBlock(cellBlock, hardmard);


        // None (checkpoints off) and Start spawn from the beginning or from a stockpile floor.
        // Boss spawns the last calculated floor, e.g. index 4 when there are five floors.
        switch (_SelectedCheckpoint)
        {
            case CheckpointType.None:
            case CheckpointType.Start:
                if (Singleton<CellBlockController>.Instance.StockpileFloor != null)
                {
                    yield return Singleton<CellBlockController>.Instance.TryToSpawnStockpileFloor();
                }
                else
                {
                    yield return Singleton<CellBlockController>.Instance.SpawnFloor(0, PlungeDistance);
                }
                break;
            case CheckpointType.Boss:
                yield return Singleton<CellBlockController>.Instance.SpawnFloor(Singleton<CellBlockController>.Instance.CalculatedFloors.Length-1, PlungeDistance);
                break;
        }
        
        
      
        NextFloor = Singleton<FloorController>.Instance.NewFloor;
        _PlungingTile = NextFloor.PlayerSpawnTile;
        NextFloor.ShiftNewFloorToBeUnderPlayer(_PlungingTile);
    }

    private void PostPlunge()
    {
        CellblockNotificationItemModule notification = Singleton<CellBlockAssetFactory>.Instance.GetCurrentCellblockAssets().CellBlockNotification;
        if (notification != null)
        {
            Singleton<NotificationController>.Instance.AddNotification(notification, new JObject { { "Text", Singleton<localization.PlungeTextController>.Instance.GetOther("notification.welcome").text } }, 0);
        }
    }

    public enum CheckpointType
    {
        None,
        Start,
        Boss
    }

    /// <summary>
    /// Called by the checkpoint UI: true picks the boss floor, false the start floor.
    /// </summary>
    public void OnCheckpointFloorSelected(bool bossFloor)
    {
        _SelectedCheckpoint = bossFloor ? CheckpointType.Boss : CheckpointType.Start;
    }
}
