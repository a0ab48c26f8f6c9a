/*
 * Holds a floor, a floor-plan mask parameter and an on/off flag for tile status type T; Execute
 * returns success.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;

public class SetTileStatus<T> : ActionTask where T : TileStatus
{
    bool _Active;
    private FloorInfo _Floor;
    private NodeParameter<FloorPlan> _Mask;

    public SetTileStatus(FloorInfo floor, NodeParameter<FloorPlan> mask, bool active)
    {
        _Active = active;
        _Floor = floor;
        _Mask = mask;
    }

    public override TaskResult Execute()
    {

        return TaskResult.success;
    }
}
