/*
 * Asks an ability whether it can hit any actor of a given type or, if no type is set, one specific
 * target actor.
 */
using UnityEngine;


public class CanHitWithAbility : Conditional
{
    public Ability Ability;
    public System.Type TargetType;
    public NodeParameter<ActorBase> Target;

    public CanHitWithAbility(GridEnemyController source) : base(source)
    {

    }

    public override bool CheckCondition()
    {
        Ability ability = Ability;
        // TargetType is checked first; with neither a type nor a target set, the condition is
        // false.
        if (TargetType != null)
        {
            return ability.CanHitAny(TargetType);
        }
        else if (Target != null && Target.Value != null)
        {
            return ability.CanHit(Target.Value);
        }
        return false;
    }
}
