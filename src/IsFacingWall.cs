/*
 * True when there is no tile one step ahead in the enemy's facing lane.
 */
using UnityEngine;

public class IsFacingWall : Conditional
{
    public IsFacingWall(GridEnemyController source)
    {
        Source = source;
    }

    public override bool CheckCondition()
    {
        return ((TileBase)Source.DominateSpace).GetTileInLane(Source.FacingDirection, 1) == null;

    }
}
