/*
 * Behavior-tree action task that holds a floor, a floor-plan mask parameter and a tile seed, all
 * set at construction. Its Execute returns success every time without reading any of them.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class AddTilesToFloor : ActionTask {

    #region Fields
    private FloorInfo _Floor;
    private NodeParameter<FloorPlan> _Mask;
    private TileSeedInfo _TileSeed;
    #endregion

    #region Constructors
    public AddTilesToFloor(FloorInfo floor, NodeParameter<FloorPlan> mask , TileSeedInfo tileSeed)
    {
        this._Floor = floor;
        this._Mask = mask;
        this._TileSeed = tileSeed;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        return TaskResult.success;
    }
    #endregion

}
