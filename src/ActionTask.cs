/*
 * Common base for behaviour-tree action leaves; it only forwards constructor arguments to Task.
 */
using Assets.Scripts.BehaviorNodes;
using Assets.Scripts.Utilites;
using UnityEngine;

public abstract class ActionTask : Task {
  public ActionTask() { }
  public ActionTask(GridEnemyController source) : base(source) { }
  public ActionTask(GridEnemyController source, BehaviorTreeData dataReference) : base(source, dataReference) { }
}
