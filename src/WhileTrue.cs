/*
 * Repeats its TrueTask for as long as the delegate returns true, checking the delegate on every
 * Execute rather than once at start.
 */
using Assets.Scripts.BehaviorNodes;
using System;
using UnityEngine;

public class WhileTrue : Conditional
{
    public Func<bool> condition;

    public bool ContinueOnFail = false;

    public WhileTrue(Func<bool> condition)
    {
        this.condition = condition;
    }

    public override bool CheckCondition()
    {
        return condition();
    }

    /// <summary>
    /// This empty override keeps the base class from caching a result at start.
    /// </summary>
    public override void OnStart()
    {

    }

    public override TaskResult Execute()
    {
        if (CheckCondition() && TrueTask != null)
        {
            TaskResult childResult = TrueTask.Update();

            // Each finished pass of the child is reset so the next Execute starts it again. The
            // node keeps executing until the delegate returns false or there is no TrueTask.
            if(childResult != TaskResult.executing)
            {
                TrueTask.Reset();
            }
            return TaskResult.executing;
        }
        else
        {
            return TaskResult.success;
        }

    }

    public override void Reset()
    {
        if (TrueTask != null)
        {
            TrueTask.Reset();
        }
        base.Reset();
    }
}
