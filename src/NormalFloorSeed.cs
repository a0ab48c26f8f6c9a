/*
 * Sets up a normal floor once the base seed setup is done. It picks the player spawn, exit and key
 * tiles, chooses the hard-mode or normal enemy squad, marks enough enemy spawn tiles, may flip the
 * tile layout, generates the grid, and then spawns enemies and decorations. Every step mutates the
 * shared Floor.Tiles infos in place. Flipping may swap Rows and Columns, so grid generation must
 * come after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NormalFloorSeed : FloorSeed
{
    public override IEnumerator Intialize(FloorPairingData floorPairingData)
    {
        yield return base.Intialize(floorPairingData);
        // AssignSpecialTiles returns false when no free tile is left for the exit or key. A failed
        // try changes no tile, and each retry draws new random picks, so this waits one frame and
        // tries again until a placement succeeds.
        while (AssignSpecialTiles() == false)
        {
            yield return new WaitForEndOfFrame();
        }

        EnemySquad squad;
        // Hard mode uses the hard squad only when the pairing data has one. Otherwise it falls
        // back to the normal squad, which may itself be null.
        if (Singleton<CellBlockController>.Instance.HardModeActive && FloorParingData.HardModeEnemySquad != null)
        {
            squad = FloorParingData.HardModeEnemySquad;
        }
        else
        {
            squad = FloorParingData.EnemySquad;
        }
        SetupEnemySpawns(squad);


        // The flip must happen before GenerateGrid because it may swap Rows and Columns, which
        // GenerateGrid then reads.
        var tiles = FlipGridRandomly(Floor.Tiles);
        yield return Grid.GenerateGrid(Rows, Columns, tiles.ToArray());

        Singleton<EnemySpawnData>.Instance.SpawnEnemies(FloorInfo, squad);

        Singleton<DodadFactory>.Instance.SpawnTileDodads(Singleton<CellBlockController>.Instance.CurrentCellBlockType, FloorInfo);
    }

    /// <summary>
    /// Returns false without touching any tile if the exit or key cannot be placed. The player
    /// spawn comes from a preset PLAYER_SPAWN tile when any exist, otherwise from a random free
    /// tile. The lane of each chosen tile is then added to the exclusions, so the exit and key are
    /// not picked from lanes already used.
    /// </summary>
    private bool AssignSpecialTiles()
    {
        List<TileSeedInfo> excludeTiles = new List<TileSeedInfo>();
        TileSeedInfo exitTile = null;
        TileSeedInfo keyTile = null;

        TileSeedInfo playerSpawn = null;

        var predeterminedPlayerSpawns = Floor.Tiles.Where((t) => t.Type == TileSeedType.PLAYER_SPAWN);

        if (predeterminedPlayerSpawns.Any())
        {
            playerSpawn = predeterminedPlayerSpawns.ToList().PickRandom();
        }
        else
        {
            playerSpawn = GetRandomFreeTile(Floor.Tiles, new List<TileSeedInfo>());
        }

        excludeTiles.AddRange(Floor.GetTilesInLane(playerSpawn));

        if (FloorPlan.SpawnRandomExit)
        {
            exitTile = GetRandomFreeTile(Floor.Tiles, excludeTiles);

            if (exitTile == null)
            {
                return false;
            }

            excludeTiles.AddRange(Floor.GetTilesInLane(exitTile));
        }

        if (FloorPlan.SpawnRandomKey)
        {
            keyTile = GetRandomFreeTile(Floor.Tiles, excludeTiles);

            if (keyTile == null)
            {
                return false;
            }

            excludeTiles.AddRange(Floor.GetTilesInLane(keyTile));
        }


        // Spawners
        playerSpawn.Type = TileSeedType.PLAYER_SPAWN;
        // Demotes every other preset PLAYER_SPAWN tile to NORMAL, so exactly one spawn remains.
        foreach (var tile in Floor.Tiles)
        {
            if (tile.Type == TileSeedType.PLAYER_SPAWN && tile != playerSpawn)
            {
                tile.Type = TileSeedType.NORMAL;
            }
        }

        // Keys
        if (keyTile != null)
        {
            keyTile.PlacedObjectType = PlacedObjectType.FloorKey_Pickup;
        }

        // Exits
        if (exitTile != null)
        {
            exitTile.Type = TileSeedType.EXIT;
        }

        return true;
    }

    /// <summary>
    /// Returns null when no tile qualifies. Integer Random.Range excludes its upper bound, so the
    /// index stays in 0..count-1.
    /// </summary>
    private TileSeedInfo GetRandomFreeTile(IEnumerable<TileSeedInfo> tileSeedCollection, List<TileSeedInfo> excludeList)
    {
        var freeTiles = GetFreeTiles(tileSeedCollection, excludeList);

        if (freeTiles.Any() == false)
        {
            return null;
        }

        var rng = UnityEngine.Random.Range(0, freeTiles.Count());
        return freeTiles[rng];
    }

    /// <summary>
    /// A free tile is a NORMAL tile with no placed object and no tile status that is not in the
    /// exclude list.
    /// </summary>
    private List<TileSeedInfo> GetFreeTiles(IEnumerable<TileSeedInfo> tileSeedCollection, List<TileSeedInfo> excludeList)
    {
        return tileSeedCollection.Where(
            (ts) => excludeList.Contains(ts) == false
            && ts.Type == TileSeedType.NORMAL
            && ts.PlacedObjectType == PlacedObjectType.None
            && ts.TileStatusArguments.TileStatusType == TileStatusTypes.None
            ).ToList();
    }

    /// <summary>
    /// Each allowed transform applies with a 50% chance, because Range(0,2) yields 0 or 1. Rows and
    /// columns go by ref to the swap, so a 3x5 layout becomes 5x3, and the new counts are written
    /// back at the end.
    /// </summary>
    private IEnumerable<TileSeedInfo> FlipGridRandomly(IEnumerable<TileSeedInfo> grid)
    {
        var rows = Rows;
        var cols = Columns;

        if (FloorPlan.CanFlipRows && UnityEngine.Random.Range(0, 2) >= 1)
        {
            grid = grid.ToArray().FlipRows(rows, cols);
        }

        if (FloorPlan.CanFlipColumns && UnityEngine.Random.Range(0, 2) >= 1)
        {
            grid = grid.ToArray().FlipColumns(rows, cols);
        }


        if (FloorPlan.CanSwapRowsAndColumns && UnityEngine.Random.Range(0, 2) >= 1)
        {
            grid = grid.ToArray().SwapRowsAndColumns(ref rows, ref cols);
        }

        Rows = rows;
        Columns = cols;

        return grid;
    }


    /// <summary>
    /// Does nothing for a null squad. When the floor has fewer ENEMY_SPAWN tiles than the squad has
    /// enemies, random free tiles are converted until the counts match. For example, 2 preset
    /// spawns and a 5-enemy squad convert 3 tiles. Surplus preset spawns are kept.
    /// </summary>
    private void SetupEnemySpawns(EnemySquad enemySquad)
    {
        if (enemySquad == null)
        {
            return;
        }
        var totalEnemiesInSquad = enemySquad.TotalEnemyCount;
        // Get existing Enemy SpawnTiles
        var spawns = Floor.Tiles.Where(t => t.Type == TileSeedType.ENEMY_SPAWN).ToList();

        // Add Extra Spawns if needed
        if (spawns.Count < totalEnemiesInSquad)
        {
            var existingPreplacedSpawns = spawns.Count;

            var spawnsNeeded = totalEnemiesInSquad - existingPreplacedSpawns;

            // This runs after AssignSpecialTiles, so the player spawn, the exit and the key tile
            // (which now has a placed object) no longer count as free.
            var freeTiles = GetFreeTiles(Floor.Tiles, new List<TileSeedInfo>());

            while (spawnsNeeded > 0)
            {
                var tile = freeTiles.PickRandom();
                // Removing the picked tile keeps any tile from being converted twice.
                freeTiles.Remove(tile);
                tile.Type = TileSeedType.ENEMY_SPAWN;
                spawns.Add(tile);
                spawnsNeeded--;
            }
        }
    }
}
