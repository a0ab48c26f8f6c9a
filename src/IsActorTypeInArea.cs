/*
 * True when any space on the floor that carries the parameter's tag holds an actor of type T. The
 * tag is read when the condition is evaluated.
 */
using UnityEngine;
using System.Linq;

public class IsActorTypeInArea<T> : Conditional where T : IGridActor
{
    private FloorInfo _Floor;
    private NodeParameter<string> _Tag;

    public IsActorTypeInArea(FloorInfo floor, NodeParameter<string> tag)
    {
        _Tag = tag;
        _Floor = floor;
    }

    public override bool CheckCondition()
    {
        return _Floor.Grid.GetSpacesWithTag(_Tag.Value).Any(s => s.OccupiedActors.Any(a => a is T)) ;
    }
}
