/*
 * Action that keeps a floor and a floor-plan mask parameter passed at construction. Execute
 * returns success every time without reading either of them.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class RemoveTilesFromFloor : ActionTask {

    #region Fields
    private FloorInfo _Floor;
    private NodeParameter<FloorPlan> _Mask;

    #endregion

    #region Constructors
    public RemoveTilesFromFloor(FloorInfo floor, NodeParameter<FloorPlan> mask)
    {
        this._Floor = floor;
        this._Mask = mask;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        return TaskResult.success;
    }
    #endregion

}
