/*
 * Task that chooses a destination for an actor. It keeps the current target tile if that tile is
 * not marked as blocking enemy movement and a path exists to it whose first list element can be
 * entered. Otherwise it shuffles the floor's tiles and takes the first one a path reaches. The
 * choice is written back into the shared target parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Assets.Scripts.BehaviorNodes;
public class GetRandomReachableTile : Task {

    #region Fields
    private IGridActor _Actor;
    private NodeParameter<TileBase> _TargetTile;
    #endregion

    #region Constructors
    public GetRandomReachableTile(IGridActor actor, NodeParameter<TileBase> TargetTile)
    {
        this._Actor = actor;
        this._TargetTile = TargetTile;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // An actor with no floor fails at once, because there are no tiles to pick from.
        if (_Actor == null || _Actor.Floor == null)
            return TaskResult.fail;
        TileBase start = (TileBase)_Actor.DominateSpace;
        //Try to default to the target tile
        if(_TargetTile.Value != null && !_TargetTile.Value.HasTileStatus<BlockedEnemyMovementTileStatus>())
        {
            var path = AStarNavigationV2.Instance.GetShortestPath(start , _TargetTile.Value , false, _Actor);
            // Count > 1 requires at least one step beyond the actor's own tile. path[0] is the
            // goal end of the list, so the kept target must itself be enterable. Success here
            // leaves the parameter unchanged.
            if(path != null && path.Count > 1 && path[0].CanMoveInto())
            {
                  return TaskResult.success;
            }
        }
        //Else try to get a random tile
        List<TileBase> floorTiles = new List<TileBase>(_Actor.Floor.Tiles);
        // The random order still tries every floor tile at most once.
        floorTiles.Shuffle();
        foreach (var tile in floorTiles)
        {
            var path = AStarNavigationV2.Instance.GetShortestPath(start , tile , false, _Actor);
            if(path != null &&path.Count > 1)
            {
                  _TargetTile.Value = tile;
                // A chosen tile that blocks enemy movement is swapped for a random enterable
                // neighbour of the actor's own tile.
                if(_TargetTile.Value.HasTileStatus<BlockedEnemyMovementTileStatus>())
                {       
                    _TargetTile.Value = start.GetNeighboringTiles().Where(t => t.CanMoveInto()).ToList().PickRandom(); 
                }
                // If that swap left no tile, the search moves on to the next shuffled tile.
                if (_TargetTile.Value != null)
                  return TaskResult.success;
            }
        }
        return TaskResult.fail;
    }
    #endregion

}
