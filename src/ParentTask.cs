/*
 * Base for nodes with a list of child tasks, with helpers to run a child and to reset all of them.
 */
using Assets.Scripts.BehaviorNodes;
using System.Collections.Generic;
using UnityEngine;

public abstract class ParentTask : Task
{
    public List<Task> children;

    public TaskResult ExecuteChildTask(Task task)
    {
        // Execute is called directly, skipping the child's OnStart and OnCompleted; on completion,
        // only its status is set back to inactive.
        TaskResult result = task.Execute();

        if (result == TaskResult.success || result == TaskResult.fail)
        {
            task.status = TaskResult.inactive;
        }

        return result;
    }

    public TaskResult UpdateChildTask(Task task)
    {
        // Update runs the full lifecycle, and a finished child is reset so the next call restarts
        // it.
        TaskResult result = task.Update();

        if (result == TaskResult.success || result == TaskResult.fail)
        {
            task.Reset();
        }

        return result;
    }

    public override void Reset()
    {
        status = TaskResult.inactive;
        ResetChildren();
    }

    protected void ResetChildren()
    {
        // A node without a child list has nothing to reset.
        if (children == null)
            return;
        foreach (Task task in children)
        {
            if (task != null)
            {
                task.Reset();
            }
        }
    }
}
