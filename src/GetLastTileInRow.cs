/*
 * Action holding a base tile, a direction and an output tile parameter. Execute reports success
 * without reading or writing them, so the output parameter is left as it was.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class GetLastTileInRow : ActionTask {

    #region Fields
    private NodeParameter<TileBase> _BaseTile;
    private NodeParameter<Direction> _Direction;
    private NodeParameter<TileBase> _OutLastTile;
    #endregion

    #region Constructors
    public GetLastTileInRow(NodeParameter<TileBase> baseTile, NodeParameter<Direction> direction, NodeParameter<TileBase> outLastTile)
    {
        this._BaseTile = baseTile;
        this._Direction = direction;
        this._OutLastTile = outLastTile;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        return TaskResult.success;
    }
    #endregion

}
