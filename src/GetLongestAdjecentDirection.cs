/*
 * Writes to an output parameter the direction that the base tile reports as longest next to a
 * given direction. Both inputs are read when the task executes, so earlier nodes can set them, and
 * it always succeeds.
 */
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;

public class GetLongestAdjecentDirection : ActionTask {
  private NodeParameter<Direction> _BaseDirection;
  private NodeParameter<Direction> _OutLongestDirection;
  private NodeParameter<TileBase> _BaseTile;
  bool _IgnoreBlockedTraces;

  public GetLongestAdjecentDirection(NodeParameter<Direction> baseDirection, NodeParameter<TileBase> baseTile,
                                     NodeParameter<Direction> outLongestDirection, bool ignoreBlockedTraces) {
    _BaseDirection = baseDirection;
    _BaseTile = baseTile;
    _OutLongestDirection = outLongestDirection;
    _IgnoreBlockedTraces = ignoreBlockedTraces;
  }

  public override TaskResult Execute() {
    _OutLongestDirection.Value = _BaseTile.Value.GetLongestAdjecentDirection(_BaseDirection.Value, _IgnoreBlockedTraces);
    return TaskResult.success;
  }
}
