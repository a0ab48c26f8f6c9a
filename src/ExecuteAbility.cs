/*
 * Runs an ability through the ability pool and reports the outcome. The constructor subscribes
 * once to the completion and interruption callbacks. OnStart refreshes affected tiles, readies the
 * ability and queues it, and Execute stays executing until a callback sets success or fail.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;

public class ExecuteAbility : ActionTask {
  Ability _Ability;
  TaskResult _Result;

  public ExecuteAbility(Ability abilty) {
    _Ability = abilty;
    _Ability.CompletedAbilityCallback += CompletedAbility;
    _Ability.InterruptedAbilityCallback += InterruptedAbility;
  }

  public override void OnStart() {
    _Result = TaskResult.executing;
    _Ability.UpdateEffectedTiles();
    _Ability.ReadyAbility();
    Singleton<AbilityExecutionPool>.Instance.QueueAbilityExecution(_Ability);
  }

  public override TaskResult Execute() {
    return _Result;
  }

  void InterruptedAbility(Ability ability) {
    _Result = TaskResult.fail;
  }

  void CompletedAbility(Ability ability) {
    _Result = TaskResult.success;
  }
}
