/*
 * True when the navigator finds a shortest path from the actor's tile to the target tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class HasUnObstructedPath : Conditional
{
    IGridActor _Actor;
    NodeParameter<TileBase> _Target;

    public HasUnObstructedPath(IGridActor actor, NodeParameter<TileBase> target)
    {
        _Actor = actor;
        _Target = target;
    }

    public override bool CheckCondition()
    {
        List<TileBase> path = Singleton<AStarNavigationV2>.Instance.GetShortestPath((TileBase)_Actor.DominateSpace, _Target.Value, true, _Actor);

        // A path with one entry or none counts as no path.
        return path != null && path.Count > 1;
    }
}
