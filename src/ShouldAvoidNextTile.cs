/*
 * Decides whether the next tile should be avoided. The only reason it gives is a trap component
 * that is active and enabled, and only while AvoidActiveTraps is set.
 */
using UnityEngine;

public class ShouldAvoidNextTile : Conditional
{
    private NodeParameter<TileBase> _Tile;
    private NodeParameter<Direction> _FromDirection;

    public bool AvoidActiveTraps = true;


    public ShouldAvoidNextTile(NodeParameter<TileBase> tile, NodeParameter<Direction> fromDirection)
    {
        _Tile = tile;
        _FromDirection = fromDirection;
    }

    public override bool CheckCondition()
    {
        // An unset tile gives false.
        if (_Tile.Value == null)
        {
            return false;
        }

        bool avoid = false;
        if (AvoidActiveTraps && _Tile.Value is Trap && ((Trap)_Tile.Value).isActiveAndEnabled)
        {
            avoid = true;
        }

        return avoid;
    }
}
