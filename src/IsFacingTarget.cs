/*
 * Checks whether a target tile lies in front of the actor. It takes the direction from the actor's
 * tile towards the target and compares it with the facing direction through Datatypes.InFrontOf.
 */
using Assets.Scripts.Utilites;
using UnityEngine;

public class IsFacingTarget : Conditional
{
    ActorBase _Actor;
    NodeParameter<TileBase> _Target;

    public IsFacingTarget(ActorBase actor, NodeParameter<TileBase> target)
    {
        _Actor = actor;
        _Target = target;
    }

    public override bool CheckCondition()
    {
        // With no parameter or no tile, the actor is not facing the target.
        if(_Target == null || _Target.Value == null)
        {
            return false;
        }

        Direction direction = ((TileBase)_Actor.DominateSpace).GetDirectionTowards(_Target.Value, true);

        return Datatypes.InFrontOf(_Actor.FacingDirection, direction);
    }
}
