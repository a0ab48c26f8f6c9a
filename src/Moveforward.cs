/*
 * Action that walks an actor straight ahead in its facing direction, for as many tiles as a speed
 * parameter gives. As in MoveAlongPath, OnStart queues the coroutine with the movement pool and
 * Execute reports the result field it sets. An optional ExitCondition delegate, checked before
 * each step, can end the walk early with success.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BehaviorNodes;
using UnityEngine;
public class Moveforward : ActionTask {
    private TaskResult result;
    private ActorBase _Actor;
    /// <summary>
    /// This field is public and not set by the constructor. Null means there is no early exit.
    /// </summary>
    public System.Func<bool> ExitCondition;
    private NodeParameter<int> _Speed;

    public Moveforward(ActorBase actor, NodeParameter<int> speed)
    {
        _Actor = actor;
        _Speed = speed;
    }

    public override void OnStart()
    {
        result = TaskResult.executing;
        MovementExecutionPool.Instance.QueueMovement(_Actor, PerformMove());
    }
    public override TaskResult Execute()
    {
        return result;
    }

    IEnumerator PerformMove()
    {
        // The loop condition is tested after the body, so a speed of 0 still makes one step.
        int movesLeft = _Speed.Value;
        do
        {
            if(ExitCondition != null && ExitCondition.Invoke())
            {
                result = TaskResult.success;
                yield break;
            }
            if (_Actor.DominateSpace == null)
            {
                result = TaskResult.fail;
                yield break;
            }
            // The facing is re-read every step, so a turn made between steps changes the lane
            // being walked.
            Direction dir = _Actor.FacingDirection;
            TileBase target = ((TileBase)_Actor.DominateSpace).GetTileInLane(dir, 1);
            // If there is no tile ahead, the task fails.
            if(target == null)
            {
                result = TaskResult.fail;
                yield break;
            }
            yield return new WaitWhile(() => !SafeToMove(target));
            // A stun picked up while waiting cancels the walk with fail.
            if (ActorStatusFactory.HasActorStatus<StunnedStatus>(_Actor))
            {
                Debug.Log("canceling movement due to knockback");
                result = TaskResult.fail;
                yield break;
            }
            yield return _Actor.PeformMove(target, dir , true);
            
            --movesLeft;
        } while (movesLeft > 0);
        result = TaskResult.success;
    }
    /// <summary>
    /// Unlike MoveAlongPath's check, an important player tile counts as safe even when it is
    /// threatened, and being targeted is not considered. A tile is unsafe only when it is
    /// threatened and not important.
    /// </summary>
    bool SafeToMove(TileBase tile)
        => GameInfo.Player.IsInImportantTiles(tile) ||  
        !AbilityExecutionPool.Instance.ThreatendTiles.Contains(tile);
}
