/*
 * Moves an actor tile by tile along a traced lane, using a coroutine on the actor while the task
 * reports executing. OnStart sets the result to executing and starts PerformMove. Execute only
 * reports the field the coroutine writes, so a parent keeps updating this node until the walk
 * ends.
 */
using Assets.Scripts.BehaviorNodes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TraceMoveAction : ActionTask
{
    ActorBase _Actor;
    NodeParameter<int> _SpacesToMove;
    NodeParameter<Direction> _MoveDirection;

    TaskResult result;

    public TraceMoveAction(ActorBase actor, NodeParameter<int> spacesToMove, NodeParameter<Direction> moveDirection)
    {
        _Actor = actor;
        _SpacesToMove = spacesToMove;
        _MoveDirection = moveDirection;
    }

    public override void OnStart()
    {
        result = TaskResult.executing;
        
        _Actor.StartCoroutine(PerformMove());
    }

    IEnumerator PerformMove()
    {
        // The trace is taken once at the start, so the path stays fixed even if the board changes
        // during the walk.
        int _spacesMoved = _SpacesToMove.Value;

        Datatypes.TileHitTraceInfo trace = _Actor.DominateSpace.Trace(_MoveDirection.Value, true, _spacesMoved, false);

        for (int i = 0; i < trace.HitSpaces.Length; i++)
        {
            var targetTile = trace.HitSpaces[i];
            // Each step waits until the tile is neither one of the player's important tiles nor in
            // the pool's threatened tiles, and this wait has no time limit.
            yield return new WaitWhile(() => !SafeToMove(targetTile));
            // A stun found after the wait ends the walk with fail, and the actor stays on the last
            // tile it reached.
            if (ActorStatusFactory.HasActorStatus<StunnedStatus>(_Actor))
            {
                Debug.Log("canceling movement due to knockback");
                result = TaskResult.fail;
                yield break;
            }
            yield return _Actor.PeformMove(targetTile, _MoveDirection.Value, true, false);
        }

        result = TaskResult.success;
    }

    bool SafeToMove(TileBase tile)
    {
        return !GameInfo.Player.IsInImportantTiles(tile) && !Singleton<AbilityExecutionPool>.Instance.ThreatendTiles.Contains(tile);
    }

    public override TaskResult Execute()
    {
        return result;
    }
}
