/*
 * True when the controlling enemy currently has an actor status of type T.
 */
using UnityEngine;

public class HasActorStatus<T> : Conditional where T : ActorStatus
{
    public HasActorStatus(GridEnemyController source) : base(source)
    {

    }

    public override bool CheckCondition()
    {
        T status;
        return ActorStatusFactory.TryToGetActorStatus(Source, out status);
    }
}
