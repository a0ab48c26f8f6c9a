/*
 * Action that runs a delegate once per Execute and maps the outcome to a result: success if it
 * returns, fail if it throws any exception.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class PerformAction : ActionTask {

    #region Fields
    public System.Action Action;
    #endregion

    #region Constructors
    public PerformAction(System.Action action)
    {
        this.Action = action;
    }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        try
        {
            // A null Action throws NullReferenceException here, which is caught and reported as
            // fail.
            Action.Invoke();
            return TaskResult.success;
        }catch(System.Exception)
        {
            return TaskResult.fail;
        }
        
    }
    #endregion

}
