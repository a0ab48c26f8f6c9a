/*
 * Base for components reacting to their actor entering or leaving a tile: Init, run from Start,
 * finds the ActorBase on this object or a parent and subscribes both handlers, and OnDestroy
 * removes them, so overrides must call the base methods.
 */
using UnityEngine;

public abstract class ActorEventListenerParticleTrigger : MonoBehaviour
{
    protected ActorBase _Actor;

    protected abstract void OnActorEnteredTile(ActorBase actor, IOccupiable tile);
    protected abstract void OnActorLeaveTile(ActorBase actor, IOccupiable tile);

    protected virtual void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        _Actor = this.GetComponentInParent<ActorBase>();

        _Actor.OnActorEnteredTile += OnActorEnteredTile;
        _Actor.OnActorLeaveTile += OnActorLeaveTile;
    }

    protected virtual void OnDestroy()
    {
        _Actor.OnActorEnteredTile -= OnActorEnteredTile;
        _Actor.OnActorLeaveTile -= OnActorLeaveTile;
    }
}
