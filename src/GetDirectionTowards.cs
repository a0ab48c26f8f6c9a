/*
 * Action that computes the direction from the source actor's tile to the target actor's tile and
 * stores it in an output parameter for later nodes.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;

public class GetDirectionTowards : ActionTask
{

    #region Fields
    private ActorBase _Source;
    private ActorBase _Target;
    public NodeParameter<Direction> _OutDirection;
    #endregion

    #region Constructors
    public GetDirectionTowards(ActorBase source, ActorBase target, NodeParameter<Direction> outDirection)
    {
        this._Source = source;
        this._Target = target;
        this._OutDirection = outDirection;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // Both actors' DominateSpace values are cast to TileBase. No null check is made here, and
        // success is returned in every case that reaches the return.
        _OutDirection.Value = ((TileBase)_Source.DominateSpace).GetDirectionTowards((TileBase)_Target.DominateSpace, true);
        return TaskResult.success;
    }
    #endregion

}
