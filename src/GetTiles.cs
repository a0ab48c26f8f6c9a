/*
 * Action that collects every space on the floor's grid carrying a given tag into an output list.
 * The tag comes either from a parameter or from a fixed string, depending on which constructor was
 * used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class GetTiles : ActionTask {

    #region Fields
    private FloorInfo _Floor;
    private NodeParameter<List<IOccupiable>> _OutSpaces;
    private NodeParameter<string> _TagParameter;
    private string _Tag;
    #endregion

    #region Constructors
    public GetTiles(NodeParameter<List<IOccupiable>> outSpaces , FloorInfo floor ,NodeParameter<string>tagParameter)
    {
        this._Floor = floor;
        this._OutSpaces = outSpaces;
        this._TagParameter = tagParameter;
    }
    public GetTiles(NodeParameter<List<IOccupiable>> outSpaces, FloorInfo floor, string tag)
    {
        this._Floor = floor;
        this._OutSpaces = outSpaces;
        this._Tag = tag;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // The parameter wins whenever it was supplied, even when its current value is empty.
        string tag = (_TagParameter != null) ? _TagParameter.Value : _Tag;
        // A null or empty tag writes an empty list before failing, so later nodes see an empty
        // list rather than an old one.
        if(string.IsNullOrEmpty(tag))
        {
            _OutSpaces.Value = new List<IOccupiable>();
            return TaskResult.fail;
        }
        // The query result is copied into a new list with ToList before being stored.
        _OutSpaces.Value = _Floor.Grid.GetSpacesWithTag(tag).ToList();

        return TaskResult.success;
    }
    #endregion

}
