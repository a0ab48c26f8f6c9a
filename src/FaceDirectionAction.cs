/*
 * Turns the owning enemy to the direction held in a parameter and always succeeds.
 */
using Assets.Scripts.BehaviorNodes;

public class FaceDirectionAction : ActionTask {
  /// <summary>
  /// Must be assigned before Execute, which reads its Value.
  /// </summary>
  public NodeParameter<Direction> Direction;

  public FaceDirectionAction(GridEnemyController source, BehaviorTreeData dataReference) : base(source, dataReference) {
  }

  public override TaskResult Execute() {
    Source.FacingDirection = Direction.Value;
    return TaskResult.success;
  }
}
