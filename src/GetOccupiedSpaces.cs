/*
 * Action that publishes the actor's OccupiedSpaces into an output parameter, so other nodes
 * working on lists of spaces, such as attack or occupancy tasks, can read it.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class GetOccupiedSpaces : ActionTask {

    #region Fields
    private IGridActor _actor;
    private NodeParameter<List<IOccupiable>> _outSpaces;
    #endregion

    #region Constructors
    public GetOccupiedSpaces(IGridActor actor, NodeParameter<List<IOccupiable>> outSpaces)
    {
        this._actor = actor;
        this._outSpaces = outSpaces;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        _outSpaces.Value = _actor.OccupiedSpaces;
        return TaskResult.success;
    }
    #endregion

}
