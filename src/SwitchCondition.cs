/*
 * Runs the task of the first delegate key that returns true, in the dictionary's enumeration
 * order, and fails when none does.
 */
using Assets.Scripts.BehaviorNodes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwitchCondition : Task
{
    public Dictionary<Func<bool>, Task> conditions;

    public SwitchCondition()
    {

    }
    public SwitchCondition( Dictionary<Func<bool>, Task> conditions)
    {
        this.conditions = conditions;
    }


    public override TaskResult Execute()
    {
        foreach (KeyValuePair<Func<bool>, Task> condition in conditions)
        {
            if(condition.Key())
            {
                // The chosen task's Execute is called directly, so its OnStart, OnCompleted and
                // status are not touched.
                return condition.Value.Execute();
            }
        }


        return TaskResult.fail;
    }
}
