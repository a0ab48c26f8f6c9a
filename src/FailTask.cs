/*
 * Leaf task that fails on every Execute, for branches that must fail.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;


public class FailTask : Task
{
    public override TaskResult Execute()
    {
        return TaskResult.fail;
    }
}
