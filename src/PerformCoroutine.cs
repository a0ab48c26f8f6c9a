/*
 * Action that runs a coroutine-producing delegate through GameInfo's child coroutine runner and
 * reports executing until it ends. OnStart launches RunCoroutine, which sets the IsRunning flag
 * that Execute reads and clears it afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class PerformCoroutine : ActionTask {



    #region Fields
    private System.Func<IEnumerator> _Coroutine;
    /// <summary>
    /// Execute reads this flag, and RunCoroutine sets it around the wrapped coroutine.
    /// </summary>
    private bool IsRunning;


    #endregion

    #region Constructors
    public PerformCoroutine(System.Func<IEnumerator>coroutine)
    {
        this._Coroutine = coroutine;
    }
    #endregion

    #region Execution
    public override void OnStart()
    {
        GameInfo.StartChildCoroutine(RunCoroutine());
    }

    IEnumerator RunCoroutine()
    {
        IsRunning = true;
        // The delegate is invoked here, so a fresh enumerator is created on each start.
        yield return _Coroutine.Invoke();
        IsRunning = false;
    }
    public override void Reset()
    {
        base.Reset();
        
    }

    public override TaskResult Execute()
    {
        if (IsRunning == false)
            return TaskResult.success;
        return TaskResult.executing;
    }
    #endregion

}
