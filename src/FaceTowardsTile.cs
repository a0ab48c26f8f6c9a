/*
 * Action that turns an actor to face a tile held in a shared parameter, using the direction from
 * the actor's dominant space to that tile.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;

public class FaceTowardsTile : ActionTask {

    #region Fields
    private NodeParameter<TileBase> _Tile;
    private ActorBase _Actor; 
    #endregion

    #region Constructors
    public FaceTowardsTile(ActorBase actor, NodeParameter<TileBase> tile)
    {
        this._Actor = actor;
        this._Tile = tile;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // With no target tile the task fails and the facing is left unchanged.
        if (_Tile.Value == null)
            return TaskResult.fail;
        // DominateSpace is cast to TileBase, so the actor must be standing on a tile.
        Direction dir = ((TileBase)_Actor.DominateSpace).GetDirectionTowards(_Tile.Value ,true);
        _Actor.FacingDirection = dir;
        return TaskResult.success;
    }
    #endregion

}
