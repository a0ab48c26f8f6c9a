/*
 * True when the actor occupies any space in the parameter list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IsActorInArea : Conditional
{
    private ActorBase _Actor;
    private FloorInfo _Floor;
    private NodeParameter<List<IOccupiable>> _spaces;

    public IsActorInArea(ActorBase actor, FloorInfo floor, NodeParameter<List<IOccupiable>> spaces)
    {
        this._Actor = actor;
        _Floor = floor;
        this._spaces = spaces;
    }

    public override bool CheckCondition()
    {
        // The list is read at evaluation time, and an empty list gives false.
        return _spaces.Value.Any(t => t.OccupiedActors.Contains(_Actor));
    }
}
