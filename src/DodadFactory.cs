/*
 * Places decorative doodads along the open edges of a floor's tile grid for one cell block. The
 * public SpawnTileDodads filters the enabled entries for that block into a working pool. The
 * private overload then collects edge slots from CalculateSlots in four diagonal directions,
 * shuffles them, and makes a density-based number of placements. Each slot allows Single, Double
 * or Triple configurations depending on its tile count, and CanPlaceDoodad checks a candidate
 * position against tile stand positions and physics colliders. _UsedTiles and _AvailableDoodads
 * are shared state that is reset on each public call, so within one call a tile hosts at most one
 * doodad and a placed entry leaves the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using UnityEngine;

public class DodadFactory : Singleton<DodadFactory>
{
    /// <summary>
    /// Percentage of collected slots that may receive a doodad; for example 25 with 10 slots gives
    /// (int)(0.25 * 10) = 2 placements at most.
    /// </summary>
    [Range(0f, 100f)]
    public float TileDodadDensityPercent = 0;

    /// <summary>
    /// Scales the overlap-sphere radius in CanPlaceDoodad; lower values shrink the area that must
    /// be free of colliders.
    /// </summary>
    [Range(0f, 1f)]
    public float PlacementTolerance = 1f;

    public List<DoodadEntryData> DoodadData;

    /// <summary>
    /// Working pool rebuilt by the public SpawnTileDodads; placed entries are removed so they are
    /// not picked again in the same pass.
    /// </summary>
    private List<DoodadEntryData> _AvailableDoodads = new List<DoodadEntryData>();
    /// <summary>
    /// Tiles already covered by a placed doodad; any later slot that shares a tile with this list
    /// is skipped.
    /// </summary>
    private List<TileBase> _UsedTiles = new List<TileBase>();

    public void SpawnTileDodads(CellBlockType cellBlock, FloorInfo floor)
    {
        // Both lists are reset before the private overload runs, because it reads and shrinks
        // them.
        _UsedTiles.Clear();
        _AvailableDoodads.Clear();
       _AvailableDoodads.AddRange(DoodadData.Where(d => d.Enabled && d.CellBlock == cellBlock));
        SpawnTileDodads( floor);
    }

    private void SpawnTileDodads(FloorInfo floor)
    {
        var allDodadSpaces = GetValidDoodadSlots(floor);
        allDodadSpaces.Shuffle();
        // The product is truncated, so small floors can get nothing: 5 percent of 10 slots is 0.5,
        // which becomes 0.
        var attempsToSpawn = (int) ((TileDodadDensityPercent/100f) * allDodadSpaces.Count);

        while (attempsToSpawn > 0)
       {
            // Attempts drop only on a successful placement, so this is what ends the loop when
            // slots run out first.
            if (!allDodadSpaces.Any()) {
                return;
            }

            var slot = allDodadSpaces[0];
            allDodadSpaces.Remove(slot);

            // A slot that overlaps an earlier placement is dropped without costing an attempt.
            if (slot.Tiles.Intersect(_UsedTiles).Any()) {
                continue;
            }

            // Single always fits; Double needs two tiles and Triple three, so a 2-tile slot allows
            // Single and Double only.
            var validConfigurations = new List<DoodadConfiguration>();
            validConfigurations.Add(DoodadConfiguration.Single);

            if (slot.Tiles.Count >= 2) {
                validConfigurations.Add(DoodadConfiguration.Double);
            }

            if (slot.Tiles.Count >= 3) {
                validConfigurations.Add(DoodadConfiguration.Triple);
            }

            // Candidates need a non-null prefab facing the slot's direction and a configuration
            // the slot can hold.
            var validDodads = _AvailableDoodads.Where(d => d.Prefabs.Any(p => p.Direction == slot.Direction && p.Prefab != null) && validConfigurations.Contains(d.Configuration)).ToList();
            if (!validDodads.Any()) {
                continue;
            }

            // Up to three random candidates are tried; if all fail, the slot is consumed and the
            // outer loop moves on without spending an attempt.
            var placementAttempts = 3;
            while (placementAttempts-- > 0) {
                var dodad = validDodads.PickRandom();
                Vector3 closestPos;

                if (!CanPlaceDoodad(dodad, slot, floor.Tiles, out closestPos)) {
                   continue;
                }
                // Removing the entry and marking the slot's tiles stops later slots from reusing
                // either.
                _AvailableDoodads.Remove(dodad);
                _UsedTiles.AddRange(slot.Tiles);

                // The candidate filter above guarantees that an entry for this direction exists.
                var prefabToSpawn = dodad.Prefabs.FirstOrDefault(d => d.Direction == slot.Direction).Prefab;
                var doodadObject = Instantiate(prefabToSpawn, closestPos, Quaternion.identity);
                // Parenting under the root tile's cell makes the doodad follow that cell's
                // transform.
                doodadObject.transform.SetParent(slot.RootTile.Cell.transform);
                attempsToSpawn--;
                break;
            }
       }
    }

    /// <summary>
    /// Pairs a direction with its tiles; the list constructor copies the given list, so later
    /// changes to the caller's list do not reach it.
    /// </summary>
    public class DodadPlacement
    {
        public List<TileBase> Tiles { get; set; }
        public Direction ValidDirection { get; set; }

        public DodadPlacement( Direction validDirection, TileBase tile) {
            Tiles = new List<TileBase>();
            Tiles.Add(tile);
            ValidDirection = validDirection;
        }

        public DodadPlacement( Direction validDirection, List<TileBase> tiles) {
            Tiles = new List<TileBase>(tiles);
            ValidDirection = validDirection;
        }
    }

    private List<ValidFloatingDoodadSlot> GetValidDoodadSlots(FloorInfo floor)
    {
        // Slots from all four diagonals go into one list, so a tile can appear in slots for
        // several directions; _UsedTiles then prevents a second placement on it.
        var allValidPlacements = new List<ValidFloatingDoodadSlot>();

        //For all these, we need to track ''groups'' of empty tiles that are next to each other and point to an illegal tile
        CalculateSlots(floor, Direction.NorthEast, ref allValidPlacements);
        CalculateSlots(floor, Direction.NorthWest, ref allValidPlacements);
        CalculateSlots(floor, Direction.SouthEast, ref allValidPlacements);
        CalculateSlots(floor, Direction.SouthWest, ref allValidPlacements);
        return allValidPlacements;
    }

    private bool CanPlaceDoodad(DoodadEntryData doodad, ValidFloatingDoodadSlot slot, TileBase[] tiles, out Vector3 placementLocation) {
        // The doodad's random edge distance is scaled by a fixed factor, and the same factor sets
        // the buffer that is subtracted from the sphere radius below.
        var distanceFromEdge = doodad.RandomDistanceFromEdge * 3.41949f ;
       //After applying all data from the doodad, check it's closeness from a validTile (for wrapping tiles - check if its the character stands on) placement
       placementLocation = slot.RootTile.transform.position + (Datatypes.DirectionVector(slot.Direction) * distanceFromEdge);

        float bufferSpace = (0.5f * 3.41949f);
        //Distance from tiles
       Collider[] colliders = Physics.OverlapSphere(placementLocation, (PlacementTolerance * distanceFromEdge) - bufferSpace);
        // Any tile whose stand position lies closer than the edge distance rejects the spot.
        foreach (var tile in tiles)
        {
           if (Vector3.Distance(placementLocation, tile.StandPosition) < distanceFromEdge) {
                return false;
           }
        }
        // The spot is valid only when no tile is too close and the sphere overlapped no colliders.
        return !colliders.Any();
    }

    private void CalculateSlots(FloorInfo floor, Direction direction, ref List<ValidFloatingDoodadSlot> slots)
    {
         var grid = floor.Grid;

         int columns, rows;
         // NorthEast and SouthWest read grid[r, c] along each column; NorthWest and SouthEast swap
         // the bounds and read grid[c, r] along the other axis.
         var inward = direction == Direction.NorthEast || direction == Direction.SouthWest;
         if (inward) {
            columns = grid.Columns;
            rows = grid.Rows;
         } else {
            columns = grid.Rows;
            rows = grid.Columns;
         }

        for (int c = 0; c < columns; c++)
        {
            // Each line starts a fresh run tagged with the direction being scanned.
            var setOfDoodadSlots = new ValidFloatingDoodadSlot { Direction = direction };

            for (int r = 0; r < rows; r++)
            {
                // Runs are split on empty cells and on tiles whose trace in this direction hits
                // something; a line of open, open, empty, open gives two slots, {t0, t1} and {t3}.
                var cell = inward ? grid[r, c] : grid[c, r];
                var currentTile = cell.Tile;

                //We have encountered an empty tile - should our streak of tiles be saved?
                if (currentTile == null)
                {
                    if (setOfDoodadSlots.Tiles.Any()) {
                           slots.Add(setOfDoodadSlots);
                            setOfDoodadSlots = new ValidFloatingDoodadSlot { Direction = direction };
                    }
                }
                // have encountered a tile that our dodad would clip with
                else if (currentTile.Trace(direction).HitSpaces.Any())
                {
                    if (setOfDoodadSlots.Tiles.Any()) {
                        slots.Add(setOfDoodadSlots);
                        setOfDoodadSlots = new ValidFloatingDoodadSlot { Direction = direction };
                    }
                }
                //otherwise valid tile
                else
                {
                    setOfDoodadSlots.Tiles.Add(currentTile);
                }
            }

            //We have to start a new set after each line
            if (setOfDoodadSlots.Tiles.Any())
            {
                slots.Add(setOfDoodadSlots);
                setOfDoodadSlots = new ValidFloatingDoodadSlot { Direction = direction };
            }
        }
    }

    /// <summary>
    /// A run of adjacent tiles on one grid line whose edge in Direction is open, used as one
    /// placement site.
    /// </summary>
    public class ValidFloatingDoodadSlot {
        public List<TileBase> Tiles = new List<TileBase>();
        public Direction Direction;

        TileBase _RootTile;
        /// <summary>
        /// Computed on first read and then cached: a single-tile slot uses its own tile and longer
        /// runs use GetTopMostTile, and later changes to Tiles do not refresh it.
        /// </summary>
        public TileBase RootTile {
            get {
                if (_RootTile == null) {
                    _RootTile = Tiles.Count == 1 ? Tiles[0] : Tiles.GetTopMostTile();
                }
                return _RootTile;
            }
        }
    }
}
