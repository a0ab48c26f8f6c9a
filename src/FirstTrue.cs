/*
 * Picks the TrueTask of the first child conditional whose check passes and runs it with Update
 * until it finishes.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;

public class FirstTrue : Decorder
{
    public Conditional[] _Children;

    Task _Task;

    public FirstTrue(params Conditional[] children)
    {
        _Children = children;
    }

    public override void OnStart()
    {
        _Task = null;
        
        // Checking stops at the first pass, so later conditionals are not evaluated, including any
        // with side effects such as cooldowns.
        foreach (Conditional conditional in _Children)
        {
            if (conditional.CheckCondition())
            {
                _Task = conditional.TrueTask;
                break;
            }

        }
    }

    public override TaskResult Execute()
    {
        // If no child passes, or the passing child has no TrueTask, the result is fail.
        if (_Task != null)
            return _Task.Update();
        else
            return TaskResult.fail;
    }

    public override void Reset()
    {
        if (_Task != null)
        { 
            _Task.Reset();
        }
        status = TaskResult.inactive;
    }
}
