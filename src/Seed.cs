/*
 * Serializable data for one tile of a floor layout before it is built: type, cell block, placed
 * object, tags, reachability flags and nested trap, switch, exit and status arguments, plus small
 * queries over them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class TileSeedInfo
{
    public bool Enabled = false;
    public TileSeedType Type = TileSeedType.EMPTY;
    public CellBlockType CellBlock;
    public bool CellblockTransitionArt = false;

    public PlacedObjectType PlacedObjectType = PlacedObjectType.None;
    public GameObject PlacedGameObject;
    public EnemyType SpawnPriorityEnemyType;

    public List<string> Tags = new List<string>();
    public bool Accessable = true;
    public bool Unreachable = false; // used in connectivity calculations - used for pathways that cant be reached (but dont block other pathways...sorta like a tangent/dead end)

    public TrapSeedInfo TrapArguments;
    public SwitchSeedInfo SwitchArguments;
    public ExitSeedInfo ExitArguments;
    public TileStatusSeedInfo TileStatusArguments;

    public bool MatchesTag(string tag)
    {
        // Tags match without regard to case, so "Gate" matches "gate". An empty tag list returns
        // false.
        return Tags.Any((s) => s.Equals(tag, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the Tags list, the argument objects and PlacedGameObject are
    /// shared with the copy. Changing one of them through either tile changes it for both.
    /// </summary>
    public TileSeedInfo Clone()
    {
        return (TileSeedInfo)base.MemberwiseClone();
    }

    public bool Traversable()
    {
        return this.Enabled && this.Type != TileSeedType.EMPTY;
    }

    public bool IsAnchorTile()
    {
        // An anchor is an enabled TRAP tile holding a gas trap. Because && short-circuits,
        // TrapArguments is read only for enabled TRAP tiles, and there it must not be null.
        return this.Enabled && this.Type == TileSeedType.TRAP && this.TrapArguments.TrapType == TrapTileType.GasTrap;
    }
}



[Serializable]
public class SwitchSeedInfo
{
    public SwitchType SwitchType;
    public string SwitchId;
}

[Serializable]
public class TileStatusSeedInfo
{
    public TileStatusTypes TileStatusType;
    public string StatusId;
}


[Serializable]
public class TrapSeedInfo
{
    public TrapTileType TrapType;
    public string SwitchTagId;
    public bool StartingState;
}
