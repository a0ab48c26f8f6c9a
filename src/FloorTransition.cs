/*
 * Coroutines that carry the player between floors: FloorTransitionFlow drops them onto a freshly
 * spawned floor at NextFloorIndex, and FloorRewind flies them up and rebuilds the floor at the
 * current difficulty floor number. Both paths spawn a floor, record its spawn tile as the plunge
 * landing tile, shift the floor under the player and start the player's plunge. They then save
 * progress and yield until the plunge ends. NextFloor and _PlungingTile are shared by both
 * coroutines and are overwritten on every run.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class FloorTransition : MonoBehaviour
{
    public int NextFloorIndex = 1;
    [SerializeField]
    private float TravelTimeBetweenFloors = 1f;
    public float PlungeDistance = 80f;

    [HideInInspector]
    private TileBase _PlungingTile;
    [HideInInspector]
    public FloorInfo NextFloor;
    private FloorInfo PrevFloor;

    public IEnumerator FloorTransitionFlow()
    {
        MessageController.SendMessage("newFloor");
        // The difficulty floor number is set to the index about to be spawned; FloorRewind later
        // reads it back to know which floor to rebuild.
        DifficultyController.Instance.FloorNumberDifficulty = NextFloorIndex;
        UpdateStatTracking();
        // Runs before NextFloor is replaced, so PrevFloor keeps the floor being left.
        PrevFloor = NextFloor;

        // Spawn new Floor
        yield return Singleton<CellBlockController>.Instance.SpawnFloor(NextFloorIndex, PlungeDistance);
        NextFloor = Singleton<FloorController>.Instance.NewFloor;

        // Get the starting tile
        _PlungingTile = NextFloor.PlayerSpawnTile;
        Singleton<MasterGameStateController>.Instance.PlungelandingTile = _PlungingTile;

        // Camera: fall state
        CameraStateController.Instance.SetState(CameraStateType.FloorPlunge);

        // Shift New Floor
        NextFloor.ShiftNewFloorToBeUnderPlayer(_PlungingTile);

        // Player drop
        GridPlayerController player = GameInfo.Player;
        // The floor is already shifted under the player, so the plunge lands on _PlungingTile.
        player.PlungeToNewFloor(NextFloor, _PlungingTile, TravelTimeBetweenFloors, false, false);

        //Save room
        Singleton<ProgressController>.Instance.SaveProgress(true);

        //Wait for Player Falls
        yield return new WaitWhile(() => player.IsPlunging());
    }

    public IEnumerator FloorRewind()
    {
        // Camera: fly up state
        CameraStateController.Instance.SetState(CameraStateType.FloorPlunge);
        // Captured before the current floor is destroyed so the same index can be spawned again.
        int currentFloorIndex = DifficultyController.Instance.FloorNumberDifficulty;

        // Player fly up
        GridPlayerController player = GameInfo.Player;
        // The floor is deleted only after the player is in the long plunge.
        player.StartReversePlunge(Singleton<FloorController>.Instance.floorHeight, TravelTimeBetweenFloors);

        // Wait for player to start moving
        yield return new WaitUntil(() => player.IsInLongPlunge());

        // Delete Floor
        Destroy(FloorInfo.Current.gameObject);
        // A boss is destroyed along with the floor only when one exists.
        if (BlockBossController.CurrentBoss != null) Destroy(BlockBossController.CurrentBoss.gameObject);

        // Spawn the old floor
        yield return Singleton<CellBlockController>.Instance.SpawnFloor(currentFloorIndex);
        // No plunge distance is passed here, unlike FloorTransitionFlow.
        NextFloor = Singleton<FloorController>.Instance.NewFloor;

        // Get the starting tile
        _PlungingTile = NextFloor.PlayerSpawnTile;
        Singleton<MasterGameStateController>.Instance.PlungelandingTile = _PlungingTile;

        // Pan floor to player
        NextFloor.ShiftNewFloorToBeUnderPlayer(_PlungingTile);

        // Player Plunge
        player.PlungeToNewFloor(NextFloor, _PlungingTile, TravelTimeBetweenFloors, false, false);

        //Save room
        Singleton<ProgressController>.Instance.SaveProgress(true);

        //Wait for Player Falls
        yield return new WaitWhile(() => player.IsPlunging());
    }

    void UpdateStatTracking()
    {
        // The counter shows one more than the index, e.g. NextFloorIndex 1 displays 2.
        var floor = NextFloorIndex + 1;
        Singleton<PlayingUiController>.Instance.PlayerUiCanvas.FloorCounter.SetFloorCountValue(floor);
    }

    public void ResetCellBlocks()
    {
        // Back to 1 while the loot table and cell block controllers are reset.
        NextFloorIndex = 1;
        Singleton<LootTableController>.Instance.Reset();
        Singleton<CellBlockController>.Instance.Reset();
    }
}
