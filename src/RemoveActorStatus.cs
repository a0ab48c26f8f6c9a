/*
 * Generic action that looks up a status of type T on the source controller and removes it. It
 * fails when the actor has no such status.
 */
using UnityEngine;
using Assets.Scripts.BehaviorNodes;

public class RemoveActorStatus<T> : ActionTask where T :ActorStatus {

    #region Constructors
    public RemoveActorStatus(GridEnemyController source) : base(source) { }
    #endregion

    #region Execution
    public override TaskResult Execute()
    {
        T status = default(T);
        if(ActorStatusFactory.TryToGetActorStatus<T>(Source, out status))
        {
            status.RemoveStatus();
            return TaskResult.success;
        }
        return TaskResult.fail;
    }
    #endregion

}
