using System.Collections;
using UnityEngine;

public class QueuedActorAction {
    public ActorBase Actor;
    public bool IsRunning { get; private set; }
    private IEnumerator _Action;

    public QueuedActorAction(ActorBase actor, IEnumerator action) {
        Actor = actor;
        _Action = action;
    }

    /// <summary>
    /// Starts the coroutine on the Actor instance
    /// </summary>
    public void Start() {
        if(Actor == null || Actor.IsDieing()) {
            IsRunning = false;
            return;
        }
		Actor.OnActorDieing += new OnActorDieingEventHandler(OnActorDieing);
		Actor.StartCoroutine(Execute());
    }

    /// <summary>
    /// Cancels the coroutine on the Actor instance
    /// </summary>
    public void Cancel() {
        Actor.OnActorDieing -= new OnActorDieingEventHandler(OnActorDieing);
        Actor.StopCoroutine(_Action);
        IsRunning = false;
    }

    /// <summary>
    /// Stops _Action if the Actor dies
    /// </summary>
    /// <param name="actor">Actor.</param>
    void OnActorDieing(IGridActor actor) {
        Actor.StopCoroutine(_Action);
        IsRunning = false;
    }

    IEnumerator Execute() {
        IsRunning = true;
        yield return _Action;
        Actor.OnActorDieing -= new OnActorDieingEventHandler(OnActorDieing);
        IsRunning = false;
    }
}
