/*
 * Behavior-tree action that applies the source actor's attack power as damage to every attackable
 * entry in a shared list of spaces. Each hit is launched as its own child coroutine, so Execute
 * returns without waiting for the damage to play out.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class AttackTiles : ActionTask {

    #region Fields
    private IGridActor _Source;
    private NodeParameter<List<IOccupiable>> _AttackSpaces;
    private NodeParameter<Direction> _AttackDirection;
    private DamageType _DamageType;
    #endregion

    #region Constructors
    public AttackTiles(IGridActor source, NodeParameter<List<IOccupiable>> attackSpaces , DamageType damageType = DamageType.Normal ,NodeParameter<Direction> attackDirection = null)
    {
        this._Source = source;
        this._AttackSpaces = attackSpaces;
        _DamageType = damageType;
        _AttackDirection = attackDirection;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        // A missing parameter fails the task. An empty list still succeeds, because the loop
        // simply does not run.
        if(_AttackSpaces != null)
        {
            // foreach casts each IOccupiable to IAttackable, so an entry that is not an
            // IAttackable throws InvalidCastException.
            foreach (IAttackable attackable in _AttackSpaces.Value)
            {
                if (attackable == null)
                    continue;
                // With no direction parameter, damage is applied as coming from South.
                Direction attackDirection = (_AttackDirection == null) ? Direction.South : _AttackDirection.Value;
                GameInfo.StartChildCoroutine(attackable.ApplyDamage(_Source.AttackPower, _Source.gameObject , attackDirection , _DamageType, null));
            }
            return TaskResult.success;
        }
        return TaskResult.fail;
    }
    #endregion

}
