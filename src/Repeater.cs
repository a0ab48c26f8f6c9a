/*
 * Runs its children one after another and repeats the whole list a number of times. The count
 * comes from a parameter read on each Execute or from staticRepeatCount.
 */
using Assets.Scripts.BehaviorNodes;
using System.Linq;
using UnityEngine;

public class Repeater : Decorder
{
    public bool repeatForever = false;
    public bool endOnFailure = false;
    public int staticRepeatCount = 1;

    int executionCount = 0;
    int currentChildIndex = 0;

    NodeParameter<int> variableRepeatCount;

    public Repeater()
    {

    }

    public Repeater(NodeParameter<int> repeatCount, params Task[] children) : this(children)
    {
        variableRepeatCount = repeatCount;
    }

    public Repeater(params Task[] children)
    {
        this.children = children.ToList();
    }

    public override void OnStart()
    {
        currentChildIndex = 0;
        executionCount = 0;
    }

    public override TaskResult Execute()
    {
        int repeatCount = variableRepeatCount != null ? variableRepeatCount.Value : staticRepeatCount;

        // The pass counter advances on the Execute after the last child finishes. With two repeats
        // of children a, b and c, the order is a, b, c, a, b, c, and the following call returns
        // success.
        if (currentChildIndex > children.Count - 1)
        {
            currentChildIndex = 0;
            executionCount++;
        }

        // A repeat count of 0 succeeds before any child runs.
        if (executionCount >= repeatCount)
        {
            return TaskResult.success;
        }

        Task currentTask = children[currentChildIndex];

        TaskResult result = currentTask.Update();

        // A finished child is reset and the index moves on, even when the repeater then returns
        // fail.
        if (result == TaskResult.success || result == TaskResult.fail)
        {
            currentChildIndex++;
            currentTask.Reset();
        }

        if (result == TaskResult.fail && endOnFailure)
        {
            return TaskResult.fail;
        }

        return TaskResult.executing;
    }

    public override void Reset()
    {
        currentChildIndex = 0;
        executionCount = 0;
        status = TaskResult.inactive;
        foreach (Task task in children)
        {
            if (task != null)
            {
                task.Reset();
            }
        }
    }

    public override void OnCompleted()
    {
        // A forever repeater resets itself here, so Update hands back inactive instead of success
        // and the next Update starts it over. Otherwise only the children are reset.
        if (repeatForever)
        {
            Reset();
        }
        else
        {
            ResetChildren();
        }

        base.OnCompleted();
    }
}
