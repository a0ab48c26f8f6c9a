/*
 * Serializable data types for floor generation: a mapping from tile index to asset, a JSON-shaped
 * floor description, and a floor plan variation whose tile array can be seeded from a layout mask
 * and copied for overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class GridAssetMapping
{
    public int TileIndex;
    public UnityEngine.GameObject Asset;
}

[Serializable]
public class FloorPlan_Json
{
    public string Id;
    public int[] Tiles;

    public int Rows;
    public int Columns;

    string OutputPath
    {
        get
        {
            return System.IO.Path.Combine("Assets\\GeneratedFloors", "Floor_" + Id + ".json");
        }
    }

    public void Save()
    {
    }
}

[Serializable]
public class FloorPlanVariation
{
    public bool Enabled;
    public int Cost;
    public string Name;
    public bool SpawnRandomKeyAndExit;
    public bool SpawnRandomKey;
    public bool SpawnRandomExit;
    public TileSeedInfo[] TileData;

    public void Init(bool[] baseGridLayout)
    {
        //newly initialized, just clone the grid layout with some simple data
        TileData = new TileSeedInfo[baseGridLayout.Length];
        // True entries become EMPTY tiles and false ones BLANK, so [true, false] gives EMPTY then
        // BLANK.
        for (var i = 0; i < baseGridLayout.Length; i++) {
            TileData[i] = new TileSeedInfo();
            TileData[i].Type = baseGridLayout[i] ? TileSeedType.EMPTY : TileSeedType.BLANK;
        }
    }

    /// <summary>
    /// Copies a floor plan variation for overriding purposes
    /// </summary>
    /// <returns></returns>
    public FloorPlanVariation Copy()
    {
        var copy = (FloorPlanVariation)this.MemberwiseClone();
        // MemberwiseClone leaves the copy sharing the TileData array, so it is replaced with a new
        // array of per-entry clones to keep edits to the copy's array off the source.
        copy.TileData = TileData.ToArray().Select(entry => entry.Clone()).ToArray();
        return copy;
    }

    IEnumerable<object> Copy(List<ICloneable> source)
    {
        return source.Select(entry => entry.Clone());
    }
}
