/*
 * Tries children in order until one succeeds. A failing child is reset, and the next child starts
 * on the next Execute.
 */
using Assets.Scripts.BehaviorNodes;
using System.Linq;
using UnityEngine;

public class RunFirstSuccess : ParentTask
{
    int currentChildIndex = 0;
    public RunFirstSuccess(params Task[] _children)
    {
        children = _children.ToList();
    }

    public override void OnStart()
    {
        currentChildIndex = 0;
    }
    public override TaskResult Execute()
    {
        // Once every child has failed, the next Execute returns fail; an empty list fails at once.
        if (currentChildIndex > children.Count - 1)
        {
            return TaskResult.fail;
        }

        Task currentTask = children[currentChildIndex];

        TaskResult result = currentTask.Update();

        if (result == TaskResult.success)
        {
            return TaskResult.success;
        }

        if (result == TaskResult.fail)
        {
            currentChildIndex++;
            currentTask.Reset();
        }

        return TaskResult.executing;
    }

    public override void Reset()
    {
        currentChildIndex = 0;
        base.Reset();
    }
}
