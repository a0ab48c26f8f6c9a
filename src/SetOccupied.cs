/*
 * Action that makes a grid actor enter or leave either a single space or a list of spaces, both
 * read from parameters. A flag passed along controls whether occupancy events fire.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class SetOccupied : ActionTask {

    #region Fields
    IGridActor _agent;
    /// <summary>
    /// _enter picks between entering and leaving. _triggerEvents is passed unchanged to Enter or
    /// Leave.
    /// </summary>
    bool _enter, _triggerEvents;
    NodeParameter<List<IOccupiable>> _collection;
    NodeParameter<IOccupiable> _Space;
    #endregion

    #region Constructors
    public SetOccupied(IGridActor agent, bool enter, bool triggerEvents, NodeParameter<IOccupiable> space)
    {
        this._agent = agent;
        this._enter = enter;
        this._triggerEvents = triggerEvents;
        this._Space = space;
    }
    public SetOccupied(IGridActor agent, bool enter, bool triggerEvents, NodeParameter<List<IOccupiable>> collection)
    {
        this._agent = agent;
        this._enter = enter;
        this._triggerEvents = triggerEvents;
        this._collection = collection;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // The constructor used is detected by whether _collection is null. A single space is
        // wrapped in a one-element list, so both paths go through the list overloads.
        var spaces = (_collection == null) ? new List<IOccupiable>() { _Space.Value }: _collection.Value;
        if (_enter)
        {
            _agent.Enter(spaces, _triggerEvents);
        }
        else
        {
            _agent.Leave(spaces, _triggerEvents);
        }
        // Success is reported whatever Enter or Leave did.
        return TaskResult.success;
    }
    #endregion

}
