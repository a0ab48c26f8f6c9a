/*
 * Conditional that passes when two spaces held in parameters lie in the same lane within a range.
 * The whole test is delegated to Datatypes.InSameLane.
 */
using UnityEngine;

public class InLane : Conditional {

    #region Fields
    public NodeParameter<IOccupiable> _OriginTile;
    public NodeParameter<IOccupiable> _TargetTile;
    public int _Range;
    public bool _IgnoreGaps;

    #endregion

    #region Constructors
    /// <summary>
    /// The range defaults to 100 and gap handling defaults to off. Both values are passed through
    /// unchanged to Datatypes.InSameLane.
    /// </summary>
    public InLane(NodeParameter<IOccupiable> orgin, NodeParameter<IOccupiable> target,int range = 100, bool ignoreGaps = false)
    {
        this._OriginTile = orgin;
        this._TargetTile = target;
        this._Range = range;
        this._IgnoreGaps = ignoreGaps;
    }
    #endregion

    #region Execution
    public override bool CheckCondition()
    {
        return Datatypes.InSameLane(_OriginTile.Value, _TargetTile.Value, _Range, _IgnoreGaps);
    }
    #endregion

}
