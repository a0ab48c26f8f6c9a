/*
 * Action that pushes an actor along a direction for a number of tiles. OnStart marks the task
 * executing and starts the PerformKnockback coroutine on the actor. Execute only reports the
 * result field that the coroutine sets, so the tree sees executing until every slide has finished.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;
using System.Collections.Generic;

public class Knockback :ActionTask
{
    #region Fields
    private ActorBase _Actor;
    private NodeParameter<Direction> _Direction;
    private NodeParameter<int> _Distance;
    private TaskResult result;
    #endregion 

    #region Constructors
    public Knockback(ActorBase actor, NodeParameter<Direction> direction, NodeParameter<int> distance)
    {
        this._Actor = actor;
        this._Direction = direction;
        this._Distance = distance;
    }
    #endregion

    #region Execution
    public override void OnStart()
    {
        result =  TaskResult.executing;
        _Actor.StartCoroutine(PerformKnockback());
    }

    IEnumerator PerformKnockback()
    {
        // Traces up to the given distance from the actor's tile in the knockback direction.
        TileBase[] tiles = _Actor.DominateSpace.Trace(_Direction.Value, true, _Distance.Value).HitSpaces;
        foreach (var tile in tiles)
        {
            // A tile that fails CanMoveInto is skipped, and the loop goes on to the next traced
            // tile rather than stopping.
            if (tile.CanMoveInto(_Direction.Value, true, false))
            {
                yield return SlideSpace(tile, .1f);
            }
        }

        result = TaskResult.success;
    }
    /// <summary>
    /// Occupancy moves to the new tile immediately, before the tween plays, so grid queries already
    /// see the actor at its destination during the 0.1 s slide.
    /// </summary>
    protected virtual IEnumerator SlideSpace(TileBase to, float slideDuration)
    {
        _Actor.Leave(_Actor.DominateSpace);
        _Actor.Enter(to);
        // DOTween's WaitForCompletion yields until the position tween finishes.
        yield return _Actor.transform.DOMove(to.StandPosition, slideDuration).WaitForCompletion();
    }

    public override TaskResult Execute()
    {
        return result;
    }
    #endregion
}
