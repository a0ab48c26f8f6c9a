/*
 * Action that turns an actor toward a target tile by at most one facing step per Execute. It
 * chooses which side to turn from where the target lies relative to the current facing.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;

public class RotateTowards : ActionTask {

    #region Fields
    private ActorBase _Actor;
    private NodeParameter<TileBase> _Target;
    /// <summary>
    /// Caps the number of facing steps per call. A value of 1 allows a single left or right turn.
    /// </summary>
    private int _MaxRotationAmount = 1;
    #endregion

    #region Constructors
    public RotateTowards(ActorBase actor, NodeParameter<TileBase> target)
    {
        this._Actor = actor;
        this._Target = target;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        if ((_Target == null || _Target.Value == null))
            return TaskResult.fail;
        // false is passed here, whereas the other facing tasks pass true to GetDirectionTowards.
        Direction dir = ((TileBase)_Actor.DominateSpace).GetDirectionTowards(_Target.Value, false);
        for (int i = 0; i < _MaxRotationAmount; i++)
        {
            Direction dirToMove = Direction.None;
            // If the actor already faces the target, the loop ends and the task succeeds without
            // turning.
            if (_Actor.FacingDirection.InFrontOf(dir))
            {
                break;
            }
            else if (_Actor.FacingDirection.IsLeftOf(dir))
            {
                dirToMove = _Actor.FacingDirection.Left();
            }
            else if (_Actor.FacingDirection.IsRightOf(dir))
            {
                dirToMove = _Actor.FacingDirection.Right();
            }
            else if (_Actor.FacingDirection.Back() == dir)
            {
                // When the target is directly behind, the actor turns left or right with equal
                // chance, because Random.Range(0, 2) returns 0 or 1.
                if(Random.Range(0,2) == 0)
                {
                    dirToMove = _Actor.FacingDirection.Left();
                }
                else
                {
                    dirToMove = _Actor.FacingDirection.Right();
                }
            }
            else
                return TaskResult.fail;
            // Reached only from one of the turning branches. A direction matching none of the
            // cases has already failed the task.
            _Actor.FacingDirection = dirToMove;
        }
        return TaskResult.success;
    }
    #endregion

}
