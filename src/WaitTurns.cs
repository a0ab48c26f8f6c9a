/*
 * Keeps a task executing until a set number of new-turn events have arrived. It counts them
 * through a TurnController subscription that lasts from OnStart to OnCompleted.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;

public class WaitTurns : ActionTask
{
    int _TurnsLeft = 0;
    int TurnsToWait;

    NodeParameter<int> _TurnsToWaitParam;
    TaskResult _Result;

    public WaitTurns(int turns)
    {
        TurnsToWait = turns;
    }

    public WaitTurns(NodeParameter<int> turnsToWaitParam)
    {
        _TurnsToWaitParam = turnsToWaitParam;
    }

    public override void OnStart()
    {
        // The parameter takes priority over the fixed count. For example, 2 means two
        // OnNewTurnEvent calls before success, and 0 or less succeeds in the same Update that
        // started the task.
        _TurnsLeft = _TurnsToWaitParam != null ? _TurnsToWaitParam.Value : TurnsToWait;
        
        Singleton<TurnController>.Instance.OnNewTurnEvent += OnNewTurn;
    }

    public override void OnCompleted()
    {
        Singleton<TurnController>.Instance.OnNewTurnEvent -= OnNewTurn;
        base.OnCompleted();
    }

    public override TaskResult Execute()
    {
        if (_TurnsLeft <= 0)
            return TaskResult.success;

        return TaskResult.executing;
    }

    private void OnNewTurn(int turnNumber)
    {
        _TurnsLeft--;
    }

}
