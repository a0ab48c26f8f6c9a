/*
 * Runs queued actor actions in parallel and waits for all of them. Execute drains the stack,
 * starting each action on its own actor, then holds until no executing action reports IsRunning
 * and clears the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MovementExecutionPool : Singleton<MovementExecutionPool> {
    public Stack<QueuedActorAction> QueuedActions = new Stack<QueuedActorAction>();
    public List<QueuedActorAction> ExecutingActions = new List<QueuedActorAction>();

    public IEnumerator Execute() {
        while (QueuedActions.Any()) {
            // Stack order means the action queued last starts first.
            var item = QueuedActions.Pop();
            if (item == null || item.Actor == null || item.Actor.IsDieing()) {
                continue;
            }
            item.Actor.StartCoroutine(Execute(item));
        }
        yield return new WaitWhile(() => ExecutingActions.Any(i => i.IsRunning));
        ExecutingActions.Clear();
        yield break;
    }

    IEnumerator Execute(QueuedActorAction item) {
        if (item.Actor.IsDieing()) { yield break; }
        // Start runs synchronously inside StartCoroutine, so the item is already in
        // ExecutingActions when the outer Execute begins waiting.
        item.Start();
        ExecutingActions.Add(item);
        yield return new WaitWhile(() => item.IsRunning);
    }

    public void QueueMovement(ActorBase source, IEnumerator action) {
        QueuedActions.Push(new QueuedActorAction(source, action));
    }

    public void CancelPendingActions(ActorBase actor) {

    }
}
