/*
 * Base for nodes that evaluate a yes/no check and then run one of two branch tasks. The check runs
 * once in OnStart, so the chosen branch stays fixed until the node is reset. Execute forwards
 * Update calls to that branch.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;


public abstract class Conditional : Task
{
    public bool CheckEveryPass = false;
    public Task TrueTask;
    public Task FalseTask;

    bool result;

    public Conditional()
    {

    }

    public Conditional(GridEnemyController source) : base(source)
    {

    }

    public Conditional(GridEnemyController source, BehaviorTreeData dataReference) : base(source, dataReference)
    {

    }

    public override void OnStart()
    {
        result = CheckCondition();
    }

    public abstract bool CheckCondition();

    public override TaskResult Update()
    {
        return base.Update();
    }

    public override TaskResult Execute()
    {
        TaskResult returnStatus = TaskResult.fail;
        // A true result with no TrueTask falls through as fail, the same as a false result with no
        // FalseTask.
        if (result && TrueTask != null)
            returnStatus = TrueTask.Update();
        else if (!result)
        {
            if (FalseTask != null)
                returnStatus = FalseTask.Update();
            else
                return returnStatus;
        }

        // Once the branch finishes, the node and both branches are reset, so the next run
        // evaluates the condition again and restarts the branch. Update then overwrites the reset
        // status with the returned result.
        if (returnStatus != TaskResult.executing)
            Reset();

        return returnStatus;
    }

    public override void Reset()
    {
        base.Reset();

        if (TrueTask != null)
            TrueTask.Reset();

        if (FalseTask != null)
            FalseTask.Reset();
    }

    public override void OnCompleted()
    {
        base.OnCompleted();
    }
}
