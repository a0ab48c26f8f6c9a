/*
 * Builds the visible tile for a grid cell from that cell's seed data. SpawnTile asks GetTilePrefab
 * for a prefab and creates it under the cell with a random height offset. It then links the tile
 * back to its cell and initializes it. GetTilePrefab picks the prefab by seed type, and for exits,
 * switches and traps it passes the type-specific arguments to a helper. Most of those prefabs come
 * from the asset set of the current cell block. A null prefab means no tile is created.
 */
using UnityEngine;

public class TileFactory : Singleton<TileFactory>
{
    /// <summary>
    /// Random vertical offset range for new tiles, read through the singleton instance by
    /// GetTileSpawnLocation.
    /// </summary>
    public MinMaxFloat TileHeightOffsetRange;
    public GameObject TelegraphPrefab;
    public GameObject NormalTilePrefab;
    public GameObject CreditsTilePrefab;

    /// <summary>
    /// Returns null for blank cells and for any seed the prefab lookup cannot match, so callers
    /// must handle a cell with no tile. Cell is assigned before Initialize runs, so the tile
    /// already knows its cell while it initializes from the seed data.
    /// </summary>
    public static TileBase SpawnTile(Cell cell)
    {
        var tilePrefab = GetTilePrefab(cell.TileSeedData);

        if (tilePrefab == null) return null;

        var tileObject = Instantiate(tilePrefab, cell.transform);
        tileObject.transform.localPosition = GetTileSpawnLocation(cell);
        var tile = tileObject.GetComponent<TileBase>();
        tile.Cell = cell;
        tile.Initialize(cell.TileSeedData);

        return tile;
    }

    /// <summary>
    /// Only the local Y is offset, so the tile stays centered on its cell and varies only in height
    /// between min and max.
    /// </summary>
    private static Vector3 GetTileSpawnLocation(Cell cell)
    {
        var tileHeightOffset =
            Random.Range(Instance.TileHeightOffsetRange.min, Instance.TileHeightOffsetRange.max);
        return Vector3.up * tileHeightOffset;
    }

    /// <summary>
    /// Player spawns, enemy spawns and normal cells all share the normal tile. BLANK and any
    /// unlisted type give null, which makes SpawnTile skip the cell.
    /// </summary>
    public static GameObject GetTilePrefab(TileSeedInfo seedInfo)
    {
       
        switch (seedInfo.Type)
        {
            case TileSeedType.PLAYER_SPAWN:
            case TileSeedType.ENEMY_SPAWN:
            case TileSeedType.NORMAL:
                return Instance.NormalTilePrefab;
            case TileSeedType.EXIT:
                return GetExitTilePrefab(seedInfo.ExitArguments);
            case TileSeedType.SWITCH:
                return GetSwitchTilePrefab(seedInfo.SwitchArguments);
            case TileSeedType.TRAP:
                return GetTrapTilePrefab(seedInfo.TrapArguments);
            case TileSeedType.BLANK:
            default:
                return null;
        }
    }

    /// <summary>
    /// Cell block entrances and hard-mode entrances take their prefab from the target cell block
    /// named in the exit arguments, not from the current one. Credits use this factory's own
    /// prefab. An unlisted exit type returns null.
    /// </summary>
    private static GameObject GetExitTilePrefab(ExitSeedInfo exitSeedInfo)
    {
        switch (exitSeedInfo.ExitType)
        {
            case ExitType.Floor:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().ExitTilePrefab;
            case ExitType.CellBlockEntrance:
                return CellBlockAssetFactory.Instance[exitSeedInfo.CellBlockTarget].CellBlockEnterancePrefab;
            case ExitType.UnlockableFloor:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().UnlockableFloorEntrancePrefab;
            case ExitType.CharacterSelection:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().CharacterSelectionEntrancePrefab;
            case ExitType.HardModeCellBlockEntrance:
                return CellBlockAssetFactory.Instance[exitSeedInfo.CellBlockTarget].HardModeEntrancePrefab;
            case ExitType.Hidden:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().HiddenDoorPrefab;
            case ExitType.Credits:
                return Instance.CreditsTilePrefab;
        }

        return null;
    }

    /// <summary>
    /// Only pressure plates are mapped; any other switch type gives null and no tile.
    /// </summary>
    private static GameObject GetSwitchTilePrefab(SwitchSeedInfo switchcSeedInfo)
    {
        switch (switchcSeedInfo.SwitchType)
        {
            case SwitchType.PressurePlate:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().PressurePlateSwitch;
        }

        return null;
    }

    /// <summary>
    /// Each trap type maps to its own prefab in the current cell block's assets; any unlisted type
    /// returns null.
    /// </summary>
    private static GameObject GetTrapTilePrefab(TrapSeedInfo trapSeedInfo)
    {
        switch (trapSeedInfo.TrapType)
        {
            case TrapTileType.BlockerToggle:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().BlockerTrap;
            case TrapTileType.SpikeToggle:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().DamageTrap;
            case TrapTileType.GasTrap:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().ReverseGasTrap;
            case TrapTileType.Breakaway:
                return CellBlockAssetFactory.Instance.GetCurrentCellblockAssets().BreakawayTrap;
        }

        return null;
    }
}
