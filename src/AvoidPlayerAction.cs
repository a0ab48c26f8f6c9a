/*
 * Moves an enemy up to a set number of steps away from a target tile, one tile at a time. OnStart
 * queues the PerformMove coroutine with the movement pool. Execute only reports the result field,
 * so the tree sees executing until the coroutine sets success or fail.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;
using UnityEngine;

public class AvoidPlayerAction : ActionTask {
  private ActorBase _Actor;
  private NodeParameter<TileBase> _Target;
  private NodeParameter<int> _MovesLeft;
  private NodeParameter<int> _SpacesToMove;
  bool _FaceMovementDirection;

  System.Collections.Generic.List<TileBase> _Path;
  private TaskResult result;

  public AvoidPlayerAction(ActorBase actor, NodeParameter<TileBase> target, NodeParameter<int> spacesToMove = null,
                           NodeParameter<int> movesLeft = null) {
    _Actor = actor;
    _Target = target;
    _SpacesToMove = spacesToMove;
    _MovesLeft = movesLeft;
  }

  public override void OnStart() {
    result = TaskResult.executing;
    Singleton<MovementExecutionPool>.Instance.QueueMovement(_Actor, PerformMove());
  }

  private IEnumerator PerformMove() {
    var movesLeft = _SpacesToMove == null ? 1 : _SpacesToMove.Value;

    var tiles = new System.Collections.Generic.List<TileBase>();

    if (_Actor.DominateSpace == null || !(_Actor.DominateSpace is TileBase)) {
      result = TaskResult.fail;
      yield break;
    }

    // Candidates are gathered once around the starting tile and are not refreshed after each step.
    tiles = ((TileBase)_Actor.DominateSpace).GetTilesInRadius(1.5f);

    do {
      var target = _Target.Value;
      var best = (TileBase)_Actor.DominateSpace;

      // Keeps a candidate only if it is strictly farther from the target than the current best; on
      // ties the earlier one stays, and the current tile remains best when none is farther.
      foreach (var tile in tiles) {
        if (target.GetDistance(tile) > target.GetDistance(best)) {
          best = tile;
        }
      }

      _Path = Singleton<AStarNavigationV2>.Instance.GetShortestPath((TileBase)_Actor.DominateSpace, best);

      // A null path or a single-tile path means nothing farther is reachable, so the loop ends and
      // the task succeeds.
      if (_Path == null || _Path.Count <= 1) {
        break;
      }

      // The next step is the second-to-last entry, so the path is read from its end; with Count 2
      // that step is the destination, and the loop ends below.
      var next = _Path[_Path.Count - 2];

      // May wait across frames until the tile is neither among the player's important tiles nor
      // threatened by a queued ability.
      yield return new WaitWhile(() => { return !SafeToMove(next); });

      if (ActorStatusFactory.HasActorStatus<StunnedStatus>(_Actor)) {
        Debug.Log("canceling movement due to knockback");
        result = TaskResult.fail;
        yield break;
      }

      var direction = ((TileBase)_Actor.DominateSpace).GetDirectionTowards(next);
      yield return _Actor.PeformMove(next, direction);
      movesLeft--;
      if (_Path.Count == 2) {
        break;
      }
    } while (movesLeft > 0);


    // Example: with spacesToMove 2 and a Count 2 path on the first step, the loop breaks with
    // movesLeft 1 and 1 is written back.
    if (_MovesLeft != null)
      _MovesLeft.Value = movesLeft;

    result = TaskResult.success;
  }

  bool SafeToMove(TileBase tile) {
    return !GameInfo.Player.IsInImportantTiles(tile) &&
        !Singleton<AbilityExecutionPool>.Instance.ThreatendTiles.Contains(tile);
  }

  public override TaskResult Execute() {
    return result;
  }
}
