/*
 * Task that follows a movement tween for a grid actor over a list of tiles. Execute fails while no
 * tween is stored, reports executing while the tween plays, and reports success once it stops.
 * OnCompleted clears the stored tween so the next run starts from null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.BehaviorNodes;

public class MoveOnToTiles : Task {

    #region Fields
    private IGridActor _GridActor;
    private NodeParameter<List<TileBase>> _Tiles;
    private NodeParameter<Vector3> _Offset;
    /// <summary>
    /// Defaults to Direction.None when no direction is given.
    /// </summary>
    private Direction _MovementDirection;

    /// <summary>
    /// A null tween is treated by Execute as failure.
    /// </summary>
    private Tween _movementTween;
    #endregion

    #region Constructors
    public MoveOnToTiles(IGridActor gridActor, NodeParameter<List<TileBase>> tiles , NodeParameter<Vector3> offset, Direction movementDirection = Direction.None)
    {
        this._GridActor = gridActor;
        this._Tiles = tiles;
        this._Offset = offset;
        this._MovementDirection = movementDirection;
    }
    #endregion

    #region Execution
    public override void OnStart()
    {
        base.OnStart();

        _Tiles.Value.Any();
    }
    public override TaskResult Execute()
    {
        if (_movementTween == null)
            return TaskResult.fail;
        if(_movementTween.IsPlaying())
            return TaskResult.executing;
        return TaskResult.success;
    }

    public override void OnCompleted()
    {
        foreach (var tile in _Tiles.Value)
        {
        }
        _movementTween = null;
        base.OnCompleted();
    }
    #endregion

    /// <summary>
    /// Returns at most one tile: the first non-null entry, because every later entry is skipped
    /// once the list is non-empty. For example, [null, a, b] gives [a].
    /// </summary>
    List<TileBase> GetFrontMostTiles()
    {
        List<TileBase> tiles = new List<TileBase>();
        foreach(var tile in _Tiles.Value)
        {
            if (tile == null)
                continue;
            if (tiles.Any())
                continue;
            tiles.Add(tile);
        }
        return tiles;
    }
}
