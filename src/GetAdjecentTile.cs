/*
 * Action that looks up the tile one step from a starting tile in a given direction, via
 * GetTileInLane with distance 1, and writes it into an output parameter for later nodes.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class GetAdjecentTile : ActionTask {

    #region Fields
    private NodeParameter<TileBase> _StartingTile;
    private NodeParameter<Direction> _Direction;
    private NodeParameter<TileBase> _OutTile;
    #endregion

    #region Constructors
    public GetAdjecentTile(NodeParameter<TileBase>startingTile, NodeParameter<Direction> direction, NodeParameter<TileBase> outTile)
    {
        this._StartingTile = startingTile;
        this._Direction = direction;
        this._OutTile = outTile;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // Whatever GetTileInLane returns is stored, and the task succeeds either way.
        _OutTile.Value = _StartingTile.Value.GetTileInLane(_Direction.Value , 1);
        return TaskResult.success;
    }
    #endregion

}
