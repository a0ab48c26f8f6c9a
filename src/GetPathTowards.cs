/*
 * Action that asks the A* navigator for the shortest path between two tiles held in parameters. It
 * publishes the result as a stack of remaining steps plus the next tile to step onto. A missing
 * endpoint or the absence of a path fails the task.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class GetPathTowards : ActionTask {

    #region Fields
    private NodeParameter<TileBase> _FromTile;
    private NodeParameter<TileBase> _ToTile;
    private NodeParameter<Stack<TileBase>> _OutPath;
    private NodeParameter<TileBase> _OutNextTileInPath;
    private bool _IgnoreBlockingActors;

    #endregion

    #region Constructors
    public GetPathTowards(NodeParameter<TileBase> from, NodeParameter<TileBase> to, NodeParameter<Stack<TileBase>> outPath,NodeParameter<TileBase> outNextTileInPath , bool ignoreBlockingActors)
    {
        this._FromTile = from;
        this._ToTile = to;
        this._OutPath = outPath;
        this._OutNextTileInPath = outNextTileInPath;
        this._IgnoreBlockingActors = ignoreBlockingActors;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        if (_FromTile.Value == null || _ToTile.Value == null)
            return TaskResult.fail;
        // The flag decides whether blocking actors are ignored when the path is searched.
        List<TileBase> shortestPath = AStarNavigationV2.Instance.GetShortestPath(_FromTile.Value, _ToTile.Value, _IgnoreBlockingActors);
        if(shortestPath == null)
        {
            return TaskResult.fail;
        }
        // new Stack(list) pushes the items in list order, so the last element ends up on top. The
        // path list ends with the starting tile, so Pop discards the start and Peek then gives the
        // first step. For example, [goal, b, a, start] pops start and peeks a.
        Stack<TileBase> finalPath = new Stack<TileBase>(shortestPath);
        finalPath.Pop();
        // Either output may be null, in which case it is simply not written.
        if(_OutPath != null)
            _OutPath.Value = finalPath;
        // A path of only the start tile leaves an empty stack, so the next-tile output keeps its
        // old value.
        if(_OutNextTileInPath != null && finalPath.Count > 0)
            _OutNextTileInPath.Value = finalPath.Peek();
        return TaskResult.success;

    }
    #endregion

}
