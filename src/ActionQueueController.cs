/*
 * Runs queued coroutine factories one at a time. Update starts the most recently pushed action
 * only when none is executing, so actions run in last-in, first-out order. HasQueuedActions
 * reports true while an action is running or any are still waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ActionQueueController : Singleton<ActionQueueController>
{
    private bool Executing;

    private Stack<Func<IEnumerator>> actionPool = new Stack<Func<IEnumerator>>();

    public bool HasQueuedActions()
    {
        return Executing || actionPool.Count > 0;
    }

    public void QueueAction(Func<IEnumerator> action)
    {
        // Duplicate check by delegate equality, so pushing the same method on the same target
        // twice while it is pending is ignored.
        if (!actionPool.Contains(action))
        {
            actionPool.Push(action);
        }
    }

    private IEnumerator Execute( Func<IEnumerator> action )
    {
        Executing = true;

        yield return action();

        Executing = false;
    }

    public void Update()
    {
        if (!Executing && actionPool.Count > 0)
        {
            StartCoroutine( Execute( actionPool.Pop() ) );
        }
    }
}
