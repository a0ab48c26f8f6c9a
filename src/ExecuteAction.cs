/*
 * Runs a stored delegate synchronously on each execution and always reports success.
 */
using System;
using Assets.Scripts.BehaviorNodes;

public class ExecuteAction : ActionTask {
  public Action Action;

  public override TaskResult Execute() {
    Action();
    return TaskResult.success;
  }

  public ExecuteAction(Action action) {
    Action = action;
  }
}
