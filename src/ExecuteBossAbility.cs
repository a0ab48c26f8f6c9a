/*
 * Steps a boss ability's sequence from the tree. The ability is fixed at construction or read from
 * a parameter in each OnStart, and OnStart then resets the sequence so every run begins at its
 * start. Execute forwards the sequence's Update result and fails when no ability is set.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;

public class ExecuteBossAbility<T> : ActionTask where T : BossAbility {
  private T _ability;

  public ExecuteBossAbility(T ability) {
    _ability = ability;
  }

  NodeParameter<T> _BossAbilityParam;

  public ExecuteBossAbility(NodeParameter<T> abilityParam) {
    _BossAbilityParam = abilityParam;
  }

  public override void OnStart() {
    if (_BossAbilityParam != null) {
      _ability = _BossAbilityParam.Value;
    }

    Reset();
  }

  public override TaskResult Execute() {
    if (_ability == null) {
      return TaskResult.fail;
    }

    return _ability.Sequence.Update();
  }

  public override void OnCompleted() {
  }

  public override void Reset() {
    base.Reset();
    if (_ability != null) {
      _ability.Sequence.Reset();
    }
  }
}
