/*
 * Runs one child repeatedly and counts completed runs against either a parameter, read on each
 * Execute, or NumberOfLoops.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;

public class Loop : Task
{
    public Task Child;
    int loopsPerformed = 0;
    public int NumberOfLoops = 1;

    public bool continueOnFail = true;

    private NodeParameter<int> _LoopCountParameter;

    public Loop(Task child)
    {
        Child = child;
    }

    public Loop(NodeParameter<int> loopCountParameter, Task child) : this(child)
    {
        _LoopCountParameter = loopCountParameter;
    }
    /// <summary>
    /// Reset is the only place the counter is cleared, so the node must be reset before it can loop
    /// again.
    /// </summary>
    public override void Reset()
    {
        loopsPerformed = 0;
        Child.Reset();
        base.Reset();
    }

    public override TaskResult Execute()
    {
        // The count is checked before the child runs. With two loops, the child finishes twice and
        // the third Execute returns success.
        if (_LoopCountParameter != null && loopsPerformed >= _LoopCountParameter.Value)
            return TaskResult.success;
        else if (_LoopCountParameter == null && loopsPerformed >= NumberOfLoops)
            return TaskResult.success;

        TaskResult result = Child.Update();

        // With continueOnFail off, a failing child ends the loop with fail. With it on, a failure
        // counts as a finished loop.
        if (result == TaskResult.fail && !continueOnFail)
        {
            Child.Reset();
            return TaskResult.fail;
        }


        if (result == TaskResult.success || result == TaskResult.fail)
        {
            Child.Reset();
            loopsPerformed++;
        }
        return TaskResult.executing;
    }   
}
