/*
 * Maps state keys to values and tracks the current one. SetState ignores a request for the current
 * key, calls StateTransition while Current still holds the previous key, then updates Current and
 * CurrentValue.
 */
using system.extensions;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public abstract class StateController<T, K> : MonoBehaviour {
    public Dictionary<T, K> States = new Dictionary<T, K>();
    public T Current;
    public K CurrentValue;

    abstract protected void StateTransition(T nextStateType, T prevStateType);

    public void AddStateDefintion(T stateTypeEnum, K stateInstance) {
        // Dictionary.Add throws when the key is already defined.
        States.Add(stateTypeEnum, stateInstance);
    }

    public virtual void SetState(T nextState) {
        if (Current.Equals(nextState)) { return; }
        StateTransition(nextState, Current);
        Current = nextState;
        // Throws KeyNotFoundException if nextState was never added, and by then Current already
        // holds the new key.
        CurrentValue = States[Current];
    }
}
