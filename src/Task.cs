/*
 * Base behaviour-tree node. Update drives a lifecycle of OnStart, Execute and OnCompleted, and
 * status records which stage the task is in. A parent calls Update once per tick and calls Reset
 * after the task finishes, so the next Update starts it again.
 */
using Assets.Scripts.BehaviorNodes;
using UnityEngine;

public abstract class Task
{
    public GridEnemyController Source;

    public BehaviorTreeData Data { get; private set; }

    public TaskResult status = TaskResult.inactive;

    protected bool _ShouldAbort = false;

    public Task()
    {

    }

    public Task(GridEnemyController source)
    {
        Source = source;
    }

    public Task(GridEnemyController source, BehaviorTreeData dataReference) : this(source)
    {
        Data = dataReference;
    }

    public Task(BehaviorTreeData data)
    {
        Data = data;
    }

    public virtual void Abort()
    {
        _ShouldAbort = true;
    }

    public virtual TaskResult Update()
    {
        // An aborted task fails at once, without OnStart, Execute or OnCompleted, until Reset
        // clears the flag.
        if(_ShouldAbort)
        {
            return TaskResult.fail;
        }
        if (status == TaskResult.inactive)
        {
            // A task that succeeds on its first Execute goes through OnStart, Execute and
            // OnCompleted in one Update.
            OnStart();

            status = TaskResult.executing;
        }

        if (status == TaskResult.executing)
        {
            status = Execute();
        }

        // Updating a finished task again without Reset skips Execute but runs OnCompleted again.
        if (status == TaskResult.success || status == TaskResult.fail)
        {
            OnCompleted();
        }

        return status;
    }

    public bool HasCompleted()
    {
        return status == TaskResult.success || status == TaskResult.fail;
    }

    public virtual void OnStart()
    {

    }

    public abstract TaskResult Execute();

    public virtual void OnCompleted()
    {

    }

    public virtual void Reset()
    {
        status = TaskResult.inactive;
        _ShouldAbort = false;
    }

    /// <summary>
    /// Only tasks built with a BehaviorTreeData can store or read data.
    /// </summary>
    public void SetData(string key, object value)
    {
        Data.SetData(key, value);
    }

    protected T GetData<T>(string key)
    {
        return Data.GetData<T>(key);
    }
}
