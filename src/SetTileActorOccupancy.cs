/*
 * Action that holds a floor, a floor-plan mask, a grid actor and an enter-or-leave flag. Execute
 * copies the flag into a local and returns success without changing any occupancy.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class SetTileActorOccupancy : ActionTask {

    #region Fields
    private FloorInfo _Floor;
    private NodeParameter<FloorPlan> _Mask;
    private IGridActor _Actor;
    private bool _ShouldEnter;
    #endregion

    #region Constructors
    public SetTileActorOccupancy(FloorInfo floor, NodeParameter<FloorPlan> mask , IGridActor actor, bool shouldEnter)
    {
        this._Floor = floor;
        this._Mask = mask;
        this._Actor = actor;
        this._ShouldEnter = shouldEnter;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        bool shouldEnter = _ShouldEnter;
        return TaskResult.success;
    }
    #endregion
}
