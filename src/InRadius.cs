/*
 * Conditional that checks whether a target tile lies within a given radius of a center tile, using
 * TileExtensions.GetDistance.
 */
using UnityEngine;
using Assets.Scripts.Utilites;

public class InRadius : Conditional {

    #region Fields
    private int _Radius;
    private NodeParameter<TileBase> _Center;
    private NodeParameter<TileBase> _Target;

    #endregion

    #region Constructors
    public InRadius(NodeParameter<TileBase> center , NodeParameter<TileBase>target , int radius)
    {
        this._Radius = radius;
        this._Center = center;
        this._Target = target;
    }
    #endregion

    #region Execution
    public override bool CheckCondition()
    {
        // If either tile is missing, the check is false.
        if (_Center.Value == null || _Target.Value == null)
            return false;
        if (_Target.Value == null || _Center.Value == null)
            return false;
        // The distance is rounded up before comparing. A distance of 2.1 counts as 3 and fails a
        // radius of 2, while exactly 2.0 passes.
        return Mathf.CeilToInt(TileExtensions.GetDistance(_Center.Value, _Target.Value)) <= _Radius;
    }
    #endregion

}
