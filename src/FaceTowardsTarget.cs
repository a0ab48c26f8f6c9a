/*
 * Turns an actor toward a target actor's dominant space and can write that direction to an output
 * parameter for later nodes. It fails without turning when the target parameter, its value or its
 * occupied spaces are missing.
 */
using System.Linq;
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;

public class FaceTowardsTarget : ActionTask {
  IGridActor _Actor;
  NodeParameter<IGridActor> _Target;
  NodeParameter<Direction> _OutDirection;

  public FaceTowardsTarget(IGridActor actor, NodeParameter<IGridActor> target, NodeParameter<Direction> outDirection = null) {
    _Actor = actor;
    _Target = target;
    _OutDirection = outDirection;
  }

  public override TaskResult Execute() {
    if (_Target == null || _Target.Value == null || !_Target.Value.OccupiedSpaces.Any()) {
      return TaskResult.fail;
    }

    var direction = _Actor.DominateSpace.GetDirectionTowards(_Target.Value.DominateSpace);
    _Actor.FacingDirection = direction;
    if (_OutDirection != null) { _OutDirection.Value = direction; }
    return TaskResult.success;
  }
}
