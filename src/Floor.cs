/*
 * Holds a floor's tiles as a flat row-major array of Rows*Columns entries, either left unset or
 * cloned one by one from a FloorPlan's TileData. GetTilesInLane turns a tile's array index back
 * into a row and column, then walks outward along that row and column through the bounds-checked
 * lookup and collects the lane.
 */
using System.Collections.Generic;
using UnityEngine;

public class Floor
{
    public int Rows { get; set; }
    public int Columns { get; set; }
    public TileSeedInfo[] Tiles { get; set; }

    public Floor(int rows, int columns)
    {
        Rows = rows;
        Columns = columns;
        Tiles = new TileSeedInfo[Rows * Columns];
    }

    public Floor(FloorPlan floorPlan)
    {
        Rows = floorPlan.Rows;
        Columns = floorPlan.Columns;
        Tiles = new TileSeedInfo[Rows * Columns];

        for (int i = 0; i < Tiles.Length; i++) {
            Tiles[i] = floorPlan.TileData[i].Clone();
        }
    }

    /// <summary>
    /// The result starts with the given tile, then the runs to the right, left, down and up. Each
    /// run stops at the grid edge or at the first BLANK or EMPTY tile, so a gap ends a lane.
    /// </summary>
    public List<TileSeedInfo> GetTilesInLane(TileSeedInfo tile)
    {
        var value = new List<TileSeedInfo>();
        value.Add(tile);

        int r;
        int c;
        var tileIndex = System.Array.IndexOf(Tiles, tile);
        GetPlacement(tileIndex, out r, out c);

        value.AddRange(GetTiles(step => GetTile(r, c + step)));
        value.AddRange(GetTiles(step => GetTile(r, c - step)));
        value.AddRange(GetTiles(step => GetTile(r + step, c)));
        value.AddRange(GetTiles(step => GetTile(r - step, c)));

        return value;
    }

    private List<TileSeedInfo> GetTiles(System.Func<int, TileSeedInfo> stepFunc)
    {
        var list = new List<TileSeedInfo>();
        var stepper = 0;

        while (true)
        {
            // The step is incremented before the first call, so steps start at 1 and the starting
            // tile is never added twice.
            stepper++;
            var stepTile = stepFunc(stepper);
            if (stepTile == null || stepTile.Type == TileSeedType.BLANK || stepTile.Type == TileSeedType.EMPTY)
                break;

            list.Add(stepTile);
        }

        return list;
    }

    private TileSeedInfo GetTile(int r, int c)
    {
        if (r < Rows && r >= 0 && c < Columns && c >= 0)
        {
            var index = r * Columns + c;
            if (index < Tiles.Length)
            {
                return Tiles[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Inverse of r * Columns + c: with Columns = 5, index 7 gives row 1, column 2.
    /// </summary>
    private void GetPlacement(int index, out int row, out int col)
    {
        row = index / Columns;
        col = index - row * Columns;
    }
}
