/*
 * Shows or hides the threat telegraph on a list of spaces for one grid actor, and finishes in a
 * single Execute call. The space list and the optional direction are read from node parameters
 * when the task runs, so another node can fill them in first.
 */
using Assets.Scripts.BehaviorNodes;
using System.Collections.Generic;
using UnityEngine;

public class SetTileHighlight : ActionTask
{
    IGridActor _Source;
    bool _HighlightValue;
    NodeParameter<List<IOccupiable>> _spaces;
    DamageType _DamageType;
    NodeParameter<Direction> _direction;

    public SetTileHighlight(IGridActor source, bool highlightValue, NodeParameter<List<IOccupiable>> spaces, DamageType damageType = DamageType.Normal, NodeParameter<Direction> direction = null)
    {
        _Source = source;
        _HighlightValue = highlightValue;
        _spaces = spaces;
        _DamageType = damageType;
        _direction = direction;
    }

    public override TaskResult Execute()
    {
        // A missing parameter or an unset list fails. An empty list succeeds without touching any
        // tile.
        if (_spaces == null || _spaces.Value == null)
            return TaskResult.fail;

        foreach (var space in _spaces.Value)
        {
            // Only TileBase spaces can show a telegraph; other IOccupiable entries are skipped.
            if (space is TileBase)
            {
                var tile = (TileBase)space;
                if (tile == null)
                    continue;

                if (_HighlightValue)
                {
                    // Without a direction parameter the telegraph is shown with Direction.None.
                    Direction direction = _direction != null ? _direction.Value : Direction.None;

                    tile.ShowTelegraph(_Source, _DamageType, direction);
                }
                else
                {
                    tile.HideTelegraph(_Source);
                }

            }
        }

        return TaskResult.success;
    }
}
