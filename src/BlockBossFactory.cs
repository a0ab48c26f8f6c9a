/*
 * Supplies the block boss for a floor. A boss that exists but has no floor is reattached to the
 * new floor and reused. Otherwise the asset is instantiated at the floor's position, parented
 * under the floor, and its controller's Floor is set. A missing asset logs an error and returns
 * null.
 */
using UnityEngine;

public static class BlockBossFactory
{
    public static BlockBossController SpawnBlockBoss(BlockBossData bossData, FloorInfo floor)
    {
        if (bossData.Asset == null)
        {
            Logger.Error(string.Format("Unable to spawn block boss {0}: no asset was assigned.", bossData.Name));
            return null;
        }

        // Reuse is checked before creating anything, so at most one boss without a floor is
        // carried over instead of being duplicated.
        if (BlockBossController.CurrentBoss != null && BlockBossController.CurrentBoss.Floor == null)
        {
            BlockBossController.CurrentBoss.AttachToFloor(floor);

            return BlockBossController.CurrentBoss;
        }

        var obj = MonoBehaviour.Instantiate(bossData.Asset,
            floor.transform.position, Quaternion.identity);

        obj.name = bossData.name;

        obj.transform.SetParent(floor.transform);

        var controller = obj.GetComponentInChildren<BlockBossController>();

        controller.Floor = floor;

        return controller;
    }
}
