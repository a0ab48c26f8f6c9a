// Stand-in for the Unity engine's player loop and Time (UnityEngine). The host and the tests drive
// the frames through Engine; time is simulated, never the wall clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<KeyCode> s_NextKeys = new List<KeyCode>();

        // Unscaled length of one frame, in seconds.
        public static float FixedDelta { get; set; } = 1f / 60f;

        public static bool DevelopmentBuild { get; set; }

        public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "persistent-data");

        // Set by Application.Quit; the host ends on it.
        public static bool QuitRequested { get; set; }

        // Runs each frame after the coroutines and before LateUpdate (the tweens hook in here).
        public static event Action AfterUpdate;

        // Keys held and pressed for the next frame only.
        public static void PressKeys(params KeyCode[] keys)
        {
            s_NextKeys.AddRange(keys);
        }

        // One frame: time, keys, Start, FixedUpdate, Update, Invoke calls, coroutines, Start, AfterUpdate,
        // LateUpdate, OnGUI, end-of-frame coroutines, then the pending destroys.
        public static void Step()
        {
            Time.Advance(FixedDelta);
            Input.BeginFrame(s_NextKeys);
            s_NextKeys.Clear();

            RunStarts();
            SendToStarted("FixedUpdate");
            SendToStarted("Update");
            CoroutineScheduler.RunInvokes();
            CoroutineScheduler.RunPhase(false);
            // As in Unity, a script enabled during Update or the coroutines starts with the coroutine
            // pass, before LateUpdate.
            RunStarts();
            var afterUpdate = AfterUpdate;
            if (afterUpdate != null)
            {
                foreach (Action hook in afterUpdate.GetInvocationList())
                {
                    try
                    {
                        hook();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            SendToStarted("LateUpdate");
            RunOnGUI();
            CoroutineScheduler.RunPhase(true);
            Lifecycle.ProcessDestroys();
        }

        // Steps frames until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds;
            while (Time.s_UnscaledTime + 1e-6 < end) Step();
        }

        // Destroys every object and clears the loop's state (time, keys, coroutines, quit flag).
        /// <summary>
        /// Gives a [Serializable] object made in code the values Unity's loader would: no serialized
        /// field left null (AddComponent and CreateInstance do this by themselves).
        /// </summary>
        public static T FillSerializedDefaults<T>(T obj)
        {
            Lifecycle.FillSerializedDefaults(obj, 0);
            return obj;
        }

        public static void Reset()
        {
            CoroutineScheduler.Reset();
            DG.Tweening.DOTween.KillAll();
            foreach (var device in new List<InControl.InputDevice>(InControl.InputManager.Devices))
                InControl.InputManager.DetachDevice(device);
            Lifecycle.Reset();
            CoroutineScheduler.Reset();
            Time.Reset();
            Input.Reset();
            s_NextKeys.Clear();
            QuitRequested = false;
        }

        // The scripts whose OnEnable has run, in creation order of their objects.
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Lifecycle.GameObjects)
            {
                if (go.m_Destroyed) continue;
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour mb && mb.m_EnabledCalled) list.Add(mb);
            }
            return list;
        }

        static void RunStarts()
        {
            foreach (var mb in Behaviours())
            {
                if (mb.m_Started || !mb.m_EnabledCalled || mb.m_Destroyed) continue;
                mb.m_Started = true;
                Messages.Send(mb, "Start");
            }
        }

        static void SendToStarted(string message)
        {
            foreach (var mb in Behaviours())
            {
                if (!mb.m_Started || !mb.m_EnabledCalled || mb.m_Destroyed) continue;
                var method = Messages.Find(mb.GetType(), message);
                if (method != null) Messages.Call(mb, method, null);
            }
        }

        // OnGUI gets one layout event, then a key event for each key pressed this frame.
        static void RunOnGUI()
        {
            var receivers = Behaviours().FindAll(mb => mb.m_Started && Messages.Find(mb.GetType(), "OnGUI") != null);
            if (receivers.Count == 0) return;
            var events = new List<Event> { new Event() };
            foreach (var key in Input.s_Keys) events.Add(new Event { isKey = true, keyCode = key });
            foreach (var e in events)
            {
                Event.current = e;
                foreach (var mb in receivers)
                    if (mb.m_EnabledCalled && !mb.m_Destroyed) Messages.Send(mb, "OnGUI");
            }
            Event.current = null;
        }
    }

    public class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;

        public static float time => (float)s_Time;

        public static float unscaledTime => (float)s_UnscaledTime;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup => (float)s_UnscaledTime;

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            s_UnscaledTime += frame;
            s_Time += deltaTime;
        }

        // A scene reload: the clock runs on, as the game's own static time stamps expect.
        internal static void Reset()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
