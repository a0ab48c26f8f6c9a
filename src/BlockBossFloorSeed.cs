/*
 * Builds a boss floor: the base seed setup runs first, then the grid is generated from the floor's
 * tiles, and the block boss is spawned from the plan's end-boss data only after that.
 */
using System.Collections;
using UnityEngine;

public class BlockBossFloorSeed : FloorSeed
{
    public override IEnumerator Intialize(FloorPairingData floorPairingData)
    {
        yield return base.Intialize(floorPairingData);
        yield return Grid.GenerateGrid(Rows, Columns, Floor.Tiles);
        InitializeForBoss(FloorPlan.EndBlockBossData);
    }

    private void InitializeForBoss(BlockBossData bossData)
    {
        if (bossData == null)
        {
            Logger.Error($"bossData cannot be null");
            return;
        }

        BlockBossFactory.SpawnBlockBoss(bossData, FloorInfo);

    }
}
