/*
 * Checks whether the tile in a parameter can be entered from a given direction, reading both
 * parameters when the condition is evaluated.
 */
using UnityEngine;

public class CanMoveIntoNextTile : Conditional
{
    private NodeParameter<TileBase> _Tile;
    private NodeParameter<Direction> _FromDirection;

    public CanMoveIntoNextTile(NodeParameter<TileBase> tile, NodeParameter<Direction> fromDirection)
    {
        _Tile = tile;
        _FromDirection = fromDirection;
    }

    public override bool CheckCondition()
    {
        bool canMove = false;
        // An unset tile counts as not enterable.
        if (_Tile.Value == null)
        {
            return false;
        }
        else
        {
            canMove = _Tile.Value.CanMoveInto(_FromDirection.Value, true, false);
        }
        return canMove;
    }
}
