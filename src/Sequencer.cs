/*
 * Runs children one at a time in list order, with one child Update per Execute, and succeeds after
 * the last child finishes.
 */
using Assets.Scripts.BehaviorNodes;
using System.Linq;
using UnityEngine;

public class Sequencer : ParentTask
{
    /// <summary>
    /// When true, a failing child just moves the sequence on to the next child, so the sequence can
    /// still succeed.
    /// </summary>
    public bool continueOnFail = true;

    public bool ResetOnComplete;

    int currentChildIndex = 0;

    public Sequencer(params Task[] _children)
    {
        children = _children.ToList();
    }

    public override void OnStart()
    {
        currentChildIndex = 0;
    }

    public override TaskResult Execute()
    {
        if (currentChildIndex > children.Count - 1)
        {
            // ResetOnComplete clears the index and the children here, so a later run starts from
            // the first child; Update still records the returned success.
            if (ResetOnComplete)
            {
                Reset();
            }
            return TaskResult.success;
        }

        Task currentTask = children[currentChildIndex];

        // A null child stops the sequence with fail.
        if (currentTask == null)
        {
            if (ResetOnComplete)
            {
                Reset();
            }
            return TaskResult.fail;
        }

        TaskResult result = currentTask.Update();

        if (result == TaskResult.success || result == TaskResult.fail)
        {
            currentChildIndex++;
            currentTask.Reset();
        }

        if (result == TaskResult.fail && !continueOnFail)
        {
            return TaskResult.fail;
        }

        return TaskResult.executing;
    }

    public override void Reset()
    {
        currentChildIndex = 0;
        base.Reset();
    }
}
