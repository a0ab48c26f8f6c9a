/*
 * Action that holds an output list parameter for tile indexes, a floor, a floor-plan mask and the
 * tile seed types to match. Execute returns success without touching any of them, so the output
 * keeps whatever value it already had.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class GetGridTileIndexes : ActionTask {

    #region Fields
    private NodeParameter<List<int>> _OutTileIndexes;
    private FloorInfo _Floor;
    private NodeParameter<FloorPlan> _Mask;
    private TileSeedType[] _MatchingTileSeedTypes;
    #endregion

    #region Constructors
    public GetGridTileIndexes(NodeParameter<List<int>> outTileIndexes, FloorInfo floor, NodeParameter<FloorPlan> mask, params TileSeedType[] matchingTileSeedTypes)
    {
        this._Floor = floor;
        this._OutTileIndexes = outTileIndexes;
        this._Mask = mask;
        this._MatchingTileSeedTypes = matchingTileSeedTypes;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        return TaskResult.success;
    }
    #endregion

}
