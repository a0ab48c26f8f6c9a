// Stand-in for the Unity engine's coroutines (UnityEngine): the yield instructions and the scheduler
// that runs coroutines and Invoke calls on the simulated frame loop (see UnityEngine.Loop.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is fixed at true, so a coroutine that yields an AsyncOperation resumes in the
        /// next frame's main pass. In Unity, isDone stays false until the operation has finished,
        /// and the wait lasts that long.
        /// </summary>
        public virtual bool isDone => true;
    }

    // Yielded, it is not queried at once: as in Unity, keepWaiting is queried in the coroutine pass after
    // Update of each following frame, and the coroutine goes on once it is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntilTime = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) Reset();
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntilTime = -1f;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Operation, Routine, Custom }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitTime;
        internal AsyncOperation m_WaitOperation;
        internal Coroutine m_WaitRoutine;
        internal CustomYieldInstruction m_WaitCustom;

        internal Coroutine()
        {
        }
    }

    internal static class CoroutineScheduler
    {
        class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public int Frame;
        }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        static bool s_InEndOfFrame;

        // Like Unity, the first step runs at once, inside StartCoroutine.
        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        public static void Stop(Coroutine co)
        {
            if (co != null) co.m_Done = true;
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_Running)
                if (co.m_Owner == (object)owner && co.m_Routine == routine) co.m_Done = true;
        }

        public static void StopAll(MonoBehaviour owner, bool andInvokes = false)
        {
            foreach (var co in s_Running)
                if (co.m_Owner == (object)owner) co.m_Done = true;
            if (andInvokes) s_Invokes.RemoveAll(i => i.Owner == (object)owner);
        }

        public static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            s_Invokes.Add(new PendingInvoke { Owner = owner, Method = method, Time = UnityEngine.Time.s_Time + delay, Frame = UnityEngine.Time.frameCount });
        }

        public static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(inv);
                    continue;
                }
                if (inv.Frame >= UnityEngine.Time.frameCount || inv.Time > UnityEngine.Time.s_Time + 1e-6) continue;
                s_Invokes.Remove(inv);
                var method = Messages.Find(inv.Owner.GetType(), inv.Method);
                if (method == null) Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Messages.Call(inv.Owner, method, null);
            }
        }

        // Resumes every coroutine whose wait is over: the main pass after Update, or the
        // end-of-frame pass after LateUpdate.
        public static void RunPhase(bool endOfFrame)
        {
            s_InEndOfFrame = endOfFrame;
            int frame = UnityEngine.Time.frameCount;
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                // Here only a destroyed owner ends its coroutines. Unity also stops a
                // MonoBehaviour's coroutines when its GameObject is deactivated, which this check
                // does not see.
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                bool ready;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.NextFrame:
                        ready = !endOfFrame && frame >= co.m_WaitFrame;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = !endOfFrame && frame > co.m_WaitFrame && UnityEngine.Time.s_Time + 1e-6 >= co.m_WaitTime;
                        break;
                    case Coroutine.Wait.EndOfFrame:
                        ready = endOfFrame && frame >= co.m_WaitFrame;
                        break;
                    case Coroutine.Wait.Operation:
                        ready = !endOfFrame && frame > co.m_WaitFrame && co.m_WaitOperation.isDone;
                        break;
                    case Coroutine.Wait.Routine:
                        ready = !endOfFrame && co.m_WaitRoutine.m_Done;
                        break;
                    case Coroutine.Wait.Custom:
                        ready = !endOfFrame && frame >= co.m_WaitFrame && !co.m_WaitCustom.keepWaiting;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (!ready) continue;
                co.m_Wait = Coroutine.Wait.None;
                co.m_WaitOperation = null;
                co.m_WaitRoutine = null;
                co.m_WaitCustom = null;
                Advance(co);
            }
            s_InEndOfFrame = false;
            s_Running.RemoveAll(c => c.m_Done);
        }

        // Runs the coroutine until it yields something to wait on, or ends.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var routine = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    // As in Unity, the exception ends only the routine that threw: one that yielded on it goes on.
                    Debug.LogException(e);
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }

                int frame = UnityEngine.Time.frameCount;
                switch (routine.Current)
                {
                    case CustomYieldInstruction custom:
                        co.m_Wait = Coroutine.Wait.Custom;
                        co.m_WaitFrame = frame + 1;
                        co.m_WaitCustom = custom;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_Wait = Coroutine.Wait.Routine;
                        co.m_WaitRoutine = other;
                        return;
                    case WaitForSeconds seconds:
                        co.m_Wait = Coroutine.Wait.Seconds;
                        co.m_WaitFrame = frame;
                        co.m_WaitTime = UnityEngine.Time.s_Time + seconds.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Coroutine.Wait.EndOfFrame;
                        co.m_WaitFrame = s_InEndOfFrame ? frame + 1 : frame;
                        return;
                    case AsyncOperation operation:
                        co.m_Wait = Coroutine.Wait.Operation;
                        co.m_WaitFrame = frame;
                        co.m_WaitOperation = operation;
                        return;
                    default:
                        co.m_Wait = Coroutine.Wait.NextFrame;
                        co.m_WaitFrame = frame + 1;
                        return;
                }
            }
        }

        // A coroutine that ends resumes at once the coroutines that yielded on it.
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (var waiter in s_Running.ToArray())
            {
                if (waiter.m_Done || waiter.m_Wait != Coroutine.Wait.Routine || waiter.m_WaitRoutine != co) continue;
                waiter.m_Wait = Coroutine.Wait.None;
                waiter.m_WaitRoutine = null;
                Advance(waiter);
            }
        }

        public static void Reset()
        {
            foreach (var co in s_Running) co.m_Done = true;
            s_Running.Clear();
            s_Invokes.Clear();
            s_InEndOfFrame = false;
        }
    }
}
