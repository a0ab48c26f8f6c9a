// Stand-in for MonsterLove.StateMachine: a state machine over an enum whose states are the owning
// component's methods named <State>_Enter, <State>_Update and <State>_Exit (any access level).
// An IEnumerator Enter or Exit runs as a coroutine on the component, and a change asked for while
// one runs waits for it to end. The current state's Update runs once a frame (on
// Engine.AfterUpdate) while the component is alive, active and enabled and no transition runs.
// Written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, IConvertible
    {
        class StateMapping
        {
            public Action Enter;
            public Func<IEnumerator> EnterRoutine;
            public Action Update;
            public Action Exit;
            public Func<IEnumerator> ExitRoutine;
        }

        readonly MonoBehaviour _component;
        readonly Dictionary<T, StateMapping> _states = new Dictionary<T, StateMapping>();
        bool _hasState;
        T _state;
        T _lastState;
        T _nextState;
        bool _hasNext;
        bool _hasPending;
        T _pending;

        public event Action<T> Changed;

        public T State
        {
            get { return _state; }
        }

        public T LastState
        {
            get { return _lastState; }
        }

        // The state a change is heading for (the current one once the change is over).
        public T NextState
        {
            get { return _nextState; }
        }

        public bool IsInTransition { get; private set; }

        StateMachine(MonoBehaviour component)
        {
            _component = component;
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                string name = value.ToString();
                var mapping = new StateMapping();
                MethodInfo enter = FindMethod(component.GetType(), name + "_Enter");
                if (enter != null)
                {
                    if (typeof(IEnumerator).IsAssignableFrom(enter.ReturnType))
                        mapping.EnterRoutine = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), component, enter);
                    else
                        mapping.Enter = (Action)Delegate.CreateDelegate(typeof(Action), component, enter);
                }
                MethodInfo exit = FindMethod(component.GetType(), name + "_Exit");
                if (exit != null)
                {
                    if (typeof(IEnumerator).IsAssignableFrom(exit.ReturnType))
                        mapping.ExitRoutine = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), component, exit);
                    else
                        mapping.Exit = (Action)Delegate.CreateDelegate(typeof(Action), component, exit);
                }
                // Only _Enter, _Exit and _Update are bound here, while the library also binds
                // state methods such as _FixedUpdate and _LateUpdate, which this stub never calls.
                MethodInfo update = FindMethod(component.GetType(), name + "_Update");
                if (update != null)
                    mapping.Update = (Action)Delegate.CreateDelegate(typeof(Action), component, update);
                _states[value] = mapping;
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            var machine = new StateMachine<T>(component);
            // The library adds a StateMachineRunner component to the object and drives each
            // machine from that component's Update; this stub adds no component and ticks the
            // machine from a static list on Engine.AfterUpdate.
            StateMachineDriver.Add(machine.Tick);
            return machine;
        }

        public void ChangeState(T newState)
        {
            if (IsInTransition)
            {
                _pending = newState;
                _hasPending = true;
                _nextState = newState;
                return;
            }
            if (_hasState && Same(newState, _state))
                return;
            Begin(newState);
        }

        public bool IsOrWillBeState(params T[] states)
        {
            foreach (T s in states)
            {
                if ((_hasState && Same(s, _state)) || (_hasNext && Same(s, _nextState)))
                    return true;
            }
            return false;
        }

        void Begin(T newState)
        {
            _nextState = newState;
            _hasNext = true;
            StateMapping exiting = _hasState ? _states[_state] : null;
            if (exiting != null && exiting.ExitRoutine != null)
            {
                IsInTransition = true;
                if (_component.StartCoroutine(RunExit(exiting.ExitRoutine(), newState)) == null)
                    IsInTransition = false;
                return;
            }
            if (exiting != null && exiting.Exit != null)
                exiting.Exit();
            Enter(newState);
        }

        IEnumerator RunExit(IEnumerator exit, T newState)
        {
            while (exit.MoveNext())
                yield return exit.Current;
            IsInTransition = false;
            Enter(newState);
            if (!IsInTransition)
                RunPending();
        }

        void Enter(T newState)
        {
            _lastState = _state;
            _state = newState;
            _hasState = true;
            Changed?.Invoke(newState);
            StateMapping entering = _states[newState];
            if (entering.EnterRoutine != null)
            {
                IsInTransition = true;
                // An inactive object cannot start the coroutine: the Enter does not run.
                if (_component.StartCoroutine(RunEnter(entering.EnterRoutine())) == null)
                    IsInTransition = false;
            }
            else if (entering.Enter != null)
            {
                entering.Enter();
            }
        }

        IEnumerator RunEnter(IEnumerator enter)
        {
            while (enter.MoveNext())
                yield return enter.Current;
            IsInTransition = false;
            RunPending();
        }

        void RunPending()
        {
            if (!_hasPending)
                return;
            _hasPending = false;
            if (Same(_pending, _state))
            {
                _nextState = _state;
                return;
            }
            Begin(_pending);
        }

        static bool Same(T a, T b)
        {
            return EqualityComparer<T>.Default.Equals(a, b);
        }

        // False once the component is destroyed, which drops the machine from the frame loop.
        bool Tick()
        {
            if (_component == null)
                return false;
            if (_hasState && !IsInTransition && _component.isActiveAndEnabled)
                _states[_state].Update?.Invoke();
            return true;
        }
    }

    static class StateMachineDriver
    {
        static readonly List<Func<bool>> _machines = new List<Func<bool>>();
        static bool _hooked;

        public static void Add(Func<bool> tick)
        {
            if (!_hooked)
            {
                _hooked = true;
                UnityEngine.Engine.AfterUpdate += Update;
            }
            _machines.Add(tick);
        }

        static void Update()
        {
            foreach (var tick in _machines.ToArray())
            {
                if (!tick())
                    _machines.Remove(tick);
            }
        }
    }
}
