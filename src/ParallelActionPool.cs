/*
 * Collects coroutine factories and runs them together. Execute pops each one, starts it as a child
 * coroutine through GameInfo, and waits frame by frame until the shared ActionsLeft counter
 * returns to zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ParallelActionPool {
    Stack<System.Func<IEnumerator>> actionPool = new Stack<System.Func<IEnumerator>>();
    bool Executing;
    int ActionsLeft;

    public void QueueAction(System.Func<IEnumerator> action) {
        // A delegate that is already queued is not queued a second time.
        if (!actionPool.Contains(action)) {
            actionPool.Push(action);
        }
    }

    public IEnumerator Execute() {
        Executing = true;
        ActionsLeft = 0;
        while (actionPool.Any()) {
            var action = actionPool.Pop();
            GameInfo.StartChildCoroutine(Execute(action));
        }
        while (ActionsLeft > 0) {
            yield return new WaitForEndOfFrame();
        }
        Executing = false;
    }

    IEnumerator Execute(System.Func<IEnumerator> action) {
        // The counter rises when the wrapper starts and falls only after the action's coroutine
        // has finished.
        ActionsLeft++;
        yield return action();
        ActionsLeft--;
    }
}
