/*
 * Action leaf that always asks the tree to end the enemy's turn.
 */
using Assets.Scripts.BehaviorNodes;

public class EndTurn : ActionTask {
  public override TaskResult Execute() {
    return TaskResult.endturn;
  }
}
