/*
 * Component on each floor's root that exposes the floor's tiles, spawn points, exit, enemies and
 * tagged spaces by searching its children, and that aligns a newly spawned floor with the player.
 * Awake caches the Grid and FloorSwitchController, which RequireComponent guarantees on the same
 * object. Current forwards to the FloorController singleton, and LeaveFloor hands this floor to
 * the controller's cleared event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Grid)),RequireComponent(typeof(FloorSwitchController))]
public class FloorInfo : MonoBehaviour
{
    [SerializeField]
    Vector3 CameraOffset = new Vector3(0, 5f, 0);

    public FloorSeed SeedInfo;
    [HideInInspector] public int Number;
    public FloorSwitchController SwitchCtrl;

    public static FloorInfo Current { get { return Singleton<FloorController>.Instance.CurrentFloor; } }

    public string OverrideFloorNumberText {
        get { return SeedInfo.FloorPlan.FloorNumberTextOverride; }
    }

    /// <summary>
    /// Each access rescans the children, so the spawnable-tile lists and the exit reflect tiles
    /// added after seeding.
    /// </summary>
    public TileBase[] Tiles {
        get { return Grid.GetComponentsInChildren<TileBase>(); }
    }

    public TileBase PlayerSpawnTile {
        get { return GetComponentsInChildren<TileBase>().FirstOrDefault(s => s.PlayerSpawn); }
    }

    public Grid Grid {
        get;
        private set;
    }

    public List<TileBase> PlayerSpawnableTiles {
        get { return Tiles.Where(t => t.CanPlayerSpawnOn()).ToList(); }
    }

    public List<TileBase> EnemySpawnableTiles {
        get { return Tiles.Where(t => t.CanEnemySpawnOn()).ToList(); }
    }

    public TileBase ExitTile {
        get { return Tiles.FirstOrDefault(t => t is TrapDoorExitTile); }
    }

    void Awake() {
        Grid = GetComponent<Grid>();
        SwitchCtrl = GetComponent<FloorSwitchController>();
    }

    public IEnumerator RevealHiddenTiles()
    {
        // Only the first HiddenDoorTile found is revealed.
        yield return GetComponentInChildren<HiddenDoorTile>().Reveal();
    }

    public IEnumerator RevealHiddenTiles(string id)
    {
        var tiles = GetComponentsInChildren<HiddenDoorTile>().Where(h => h.Id.Equals(id));
        // Matching tiles are revealed one after another, each reveal waiting for the previous one
        // to finish.
        foreach (var hidden in tiles)
            yield return hidden.Reveal();
    }

    public void ShiftNewFloorToBeUnderPlayer(TileBase landingTile) {
        //Shift our position so that our floor is under the player and fits perfectly when they approach
        var x1 = landingTile.StandPosition.x;
        var z1 = landingTile.StandPosition.z;
        var x2 = GameInfo.Player.transform.position.x;
        var z2 = GameInfo.Player.transform.position.z;
        // Only x and z move. Example: a stand position at x 3, z 4 with the player at x 10, z 1
        // shifts the floor by +7 in x and -3 in z.
        var xNew = x2 - x1;
        var zNew = z2 - z1;
        var p = transform.position;
        p.z += zNew;
        p.x += xNew;
        transform.position = p;
    }

    public IOccupiable[] GetSpacesWithTag(string tag) {
        return Grid.GetSpacesWithTag(tag);
    }

    public IOccupiable GetSpaceByTag(string tag) {
        return GetSpacesWithTag(tag).FirstOrDefault();
    }

    public Vector3 GetCameraFocusTarget() {
        return transform.position + CameraOffset;
    }

    /// <summary>
    /// Rebuilt from the children on every access.
    /// </summary>
    [HideInInspector] public List<GridEnemyController> Enemies { get { return GetComponentsInChildren<GridEnemyController>().ToList(); } }

    public void LeaveFloor() {
        Singleton<FloorController>.Instance.FloorCleared(this);
    }

    public void OnDestroy() {
        //Once the floors are unloaded, we no longer care about the enemies, so just destroy them
        foreach (var enemy in Enemies)
            if (enemy != null)
                Destroy(enemy.gameObject);
    }
}
