/*
 * Runs actors' queued coroutines one after another. Execute pops entries in last-in, first-out
 * order and skips null entries and those whose actor is missing or dying. It starts each one,
 * records it in ExecutingActions and waits for it to stop, then waits until no recorded action is
 * still running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActorActionExecutionPool : MonoBehaviour
{
    public Stack<QueuedActorAction> QueuedActions = new Stack<QueuedActorAction>();

    public List<QueuedActorAction> ExecutingActions = new List<QueuedActorAction>();

    private bool Executing;

    public IEnumerator Execute()
    {
        Executing = true;

        while (QueuedActions.Any())
        {
            var item = QueuedActions.Pop();

            if (item == null || item.Actor == null || item.Actor.IsDieing() )
                continue;

            yield return Execute( item );
        }
        
        yield return new WaitWhile(() => ExecutingActions.Any( i => i.IsRunning ));

        Executing = false;
    }

    private IEnumerator Execute(QueuedActorAction item)
    {
        item.Start();
        // Recorded after starting, so CancelActorActions can reach only actions that have begun.
        ExecutingActions.Add( item );

        yield return new WaitWhile(() => item.IsRunning);
    }

    public void CancelActorActions( ActorBase actor )
    {
        // Only acts on started actions in ExecutingActions. Entries still waiting in QueuedActions
        // are not affected.
        foreach ( var entry in
            ExecutingActions.Where( e => e.Actor == actor ) )
        {
            entry.Cancel();
        }
    }

    public void QueueAction(ActorBase source, IEnumerator action)
    {
        QueuedActions.Push(new QueuedActorAction(source, action));
    }
}
