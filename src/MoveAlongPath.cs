/*
 * Action that walks an actor toward a target tile one step at a time, up to a number of spaces.
 * OnStart marks it executing and queues the PerformMove coroutine with the movement pool, and
 * Execute returns the result field that coroutine updates. Each step recomputes the A* path from
 * the actor's current tile, reserves the next tile, and waits until that tile is safe. It then
 * either moves or only turns. The moves left over can be written back to a parameter.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;

public class MoveAlongPath : ActionTask {
    private readonly ActorBase _Actor;
    private readonly NodeParameter<TileBase> _Target;
    private readonly NodeParameter<int> _MovesLeft;
    private readonly bool _FaceMovementDirection;
    private NodeParameter<int> _SpacesToMove;
    private List<TileBase> _Path;
    /// <summary>
    /// When true, an actor not already facing the step direction spends that step turning instead
    /// of moving.
    /// </summary>
    private bool _TurningTakesAction;
    private TaskResult result;

    public MoveAlongPath(ActorBase actor, NodeParameter<TileBase> target, NodeParameter<int> spacesToMove , NodeParameter<int> movesLeft = null, bool turningTakesAction = false)
    {
        this._Actor = actor;
        this._Target = target;
        this._SpacesToMove = spacesToMove;
        this._MovesLeft = movesLeft;
        this._TurningTakesAction = turningTakesAction;
    }
    public override void OnStart()
    {
        result = TaskResult.executing;
        MovementExecutionPool.Instance.QueueMovement(_Actor, PerformMove());
    }
    IEnumerator PerformMove()
    {
        // The do-while checks its condition after the body, so a value of 0 or less still attempts
        // one step.
        int movesLeft = _SpacesToMove.Value;
        do
        {
            if(_Actor.DominateSpace == null)
            {
                result = TaskResult.fail;
                yield break;
            }
            // The path is recomputed every step from the actor's actual tile. The list runs
            // goal-first and ends with the actor's own tile.
            _Path = AStarNavigationV2.Instance.GetShortestPath((TileBase)_Actor.DominateSpace, _Target.Value, true ,_Actor);
            // A null or single-tile path ends the loop, and the task still finishes with success.
            if (_Path == null || _Path.Count <= 1)
            {
                break;
            }
            // Count - 2 is the tile right after the actor's own. For example, [goal, b, start]
            // gives b.
            TileBase target = _Path[_Path.Count - 2];
            // The tile is marked as pending for this actor before the wait begins.
            target.PendingOccupency = _Actor;
            // Waits frame by frame while the tile is one of the player's important tiles, is
            // threatened by an ability, or while this actor is targeted.
            yield return new WaitWhile(() => !SafeToMove(target));
            // A stun picked up during the wait cancels the whole move with fail.
            if(ActorStatusFactory.HasActorStatus<StunnedStatus>(_Actor))
            {
                Debug.Log("canceling movement due to knockback");
                result = TaskResult.fail;
                yield break; 
            }
            Direction dir = ((TileBase)_Actor.DominateSpace).GetDirectionTowards(target,  true);
            // The actor moves when turning is free or it already faces the step direction.
            // Otherwise it only turns, and that still uses up a move.
            if (_TurningTakesAction == false || _Actor.FacingDirection.InFrontOf( dir))
            {
                
                yield return _Actor.PeformMove(target, dir, !_TurningTakesAction);
            }
            else
                _Actor.FacingDirection = dir;
            --movesLeft;
            // A two-tile path means this step reached the goal, so the loop stops even if moves
            // remain.
            if (_Path.Count == 2)
                break;
        } while (movesLeft > 0);
        // The count can stay positive after arriving early. For example, 3 spaces with the goal
        // one step away writes 2.
        if (_MovesLeft != null)
            _MovesLeft.Value = movesLeft;
        result = TaskResult.success;

    }

    bool SafeToMove(TileBase tile)
        => !GameInfo.Player.IsInImportantTiles(tile) 
        && !AbilityExecutionPool.Instance.ThreatendTiles.Contains(tile) 
        && !_Actor.Targeted;


    public override TaskResult Execute()
    {
        return result;
    }
}
