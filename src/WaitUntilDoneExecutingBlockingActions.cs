/*
 * Holds a coroutine while the turn controller reports blocking actions running.
 */
using UnityEngine;

public class WaitUntilDoneExecutingBlockingActions : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get { return Singleton<TurnController>.Instance.RunningBlockingActions; }
    }
}
