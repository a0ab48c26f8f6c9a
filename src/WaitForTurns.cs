/*
 * A coroutine wait that ends once the turn counter has advanced by the given number of turns.
 */
using UnityEngine;

public class WaitForTurns : CustomYieldInstruction
{
    int _turnToWaitTell;

    public WaitForTurns(int turns)
    {
        // The target is fixed at creation. At turn 5, waiting 2 turns holds until turn 7, and zero
        // or a negative count ends at once.
        _turnToWaitTell = Singleton<TurnController>.Instance.turnNumber + turns;
    }

    public override bool keepWaiting
    {
        get { return Singleton<TurnController>.Instance.turnNumber < _turnToWaitTell; }
    }
}
