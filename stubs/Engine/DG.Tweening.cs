// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases and the DO* shortcuts the game calls.
// A tween really moves its value from start to end over its duration on the engine's frame loop
// (hooked on Engine.AfterUpdate, advancing by Time.deltaTime), with its ease, delay, loops,
// relative/from settings and callbacks. Written from the game's callers.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // Unset reads as the default ease (OutQuad), as an ease field left at its default does.
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        OutCubic,
        OutQuint,
        InOutSine,
        InExpo,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType;
        internal AnimationCurve easeCurve;
        internal bool isRelative;
        internal bool isFrom;
        internal object target;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal TweenCallback<int> onWaypointChange;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool started;
        internal Sequence parent;
        internal float position;
        internal int currentLoop = -1;

        internal Tween(Ease ease)
        {
            easeType = ease;
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * Math.Max(loops, 1); }
        }

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        // Captures the start values the first time the tween runs.
        internal virtual void Startup() { }

        // Puts the value at the eased fraction of one loop.
        internal abstract void Apply(float easedT);

        internal virtual void OnLoopStarted() { }

        // Settings such as From and SetRelative changed after the start values were taken.
        internal virtual void SettingsChanged() { }

        internal void Advance(float dt)
        {
            if (!active || !isPlaying || isComplete)
                return;
            if (TargetDestroyed)
            {
                KillNow();
                return;
            }
            Goto(position + dt);
        }

        // Moves the tween to a time measured from its creation (delay included).
        internal void Goto(float pos)
        {
            position = pos;
            if (pos < delay && !started)
                return;
            if (!started)
            {
                started = true;
                Startup();
            }

            float t = Math.Max(0, pos - delay);
            int loopCount = Math.Max(loops, 1);
            bool done = loops >= 0 && t >= duration * loopCount;
            int loop;
            float frac;
            if (done)
            {
                loop = loopCount - 1;
                frac = 1;
            }
            else if (duration <= 0)
            {
                loop = 0;
                frac = 1;
            }
            else
            {
                loop = (int)(t / duration);
                frac = (t - loop * duration) / duration;
            }

            if (loop != currentLoop)
            {
                currentLoop = loop;
                OnLoopStarted();
            }

            float linear = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - frac : frac;
            Apply(EaseCurves.Evaluate(easeType, easeCurve, linear));
            if (!active)
                return;
            onUpdate?.Invoke();

            if (done && !isComplete)
            {
                isComplete = true;
                onComplete?.Invoke();
                if (parent == null)
                    KillNow();
            }
        }

        internal void KillNow()
        {
            if (!active)
                return;
            active = false;
            KillChildren();
        }

        internal virtual void KillChildren() { }

        // Goes to the end of the tween (the end of one loop when it loops for ever) and completes it.
        internal void GotoEnd()
        {
            if (!active || isComplete)
                return;
            if (loops < 0)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                Apply(EaseCurves.Evaluate(easeType, easeCurve, 1));
                isComplete = true;
                onComplete?.Invoke();
                if (parent == null)
                    KillNow();
                return;
            }
            Goto(FullDuration);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
    }

    public sealed class Sequence : Tween
    {
        class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> _items = new List<Item>();

        internal Sequence() : base(Ease.Linear) { }

        internal void AddTween(Tween t, float at)
        {
            t.parent = this;
            t.isPlaying = true;
            _items.Add(new Item { start = at, tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal void AddCallback(TweenCallback callback, float at)
        {
            _items.Add(new Item { start = at, callback = callback });
            duration = Math.Max(duration, at);
        }

        internal void AddInterval(float interval)
        {
            duration += interval;
        }

        internal override void OnLoopStarted()
        {
            foreach (var item in _items)
                item.fired = false;
        }

        internal override void Apply(float easedT)
        {
            float time = easedT * duration;
            foreach (var item in _items.ToArray())
            {
                if (!active)
                    return;
                if (item.tween != null)
                {
                    if (time < item.start && !item.tween.started)
                        continue;
                    if (item.tween.TargetDestroyed)
                        item.tween.KillNow();
                    if (item.tween.active)
                        item.tween.Goto(Mathf.Clamp(time - item.start, 0, item.tween.FullDuration));
                }
                else if (!item.fired && time >= item.start)
                {
                    item.fired = true;
                    item.callback?.Invoke();
                }
            }
        }

        internal override void KillChildren()
        {
            foreach (var item in _items)
            {
                if (item.tween != null)
                    item.tween.KillNow();
            }
        }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        // The tween this component plays; the scene that builds the component sets it.
        public Tween tween;

        /// <summary>
        /// This stub resumes only the tween held in its field, and that tween has to be set from
        /// outside; DOTween's component builds its tween itself from its inspector settings, and
        /// its DOPlay plays every tween whose target is the component's game object.
        /// </summary>
        public void DOPlay()
        {
            if (tween != null)
                tween.Play();
        }
    }

    public static class DOTween
    {
        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(() => getter(), v => setter(v), endValue, duration, Mathf.LerpUnclamped, (a, b) => a + b);
        }

        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(() => getter(), v => setter(v), endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }

        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(() => getter(), v => setter(v), endValue, duration, Color.LerpUnclamped, (a, b) => a + b);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int KillAll(bool complete = false)
        {
            return TweenManager.KillAll(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        /// <summary>
        /// This stub applies new loops even to a tween that has already started, so a later call
        /// changes one that is running; DOTween ignores SetLoops once a tween has started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return t.SetRelative(true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.isRelative = isRelative;
            t.SettingsChanged();
            return t;
        }

        // The target jumps to the given end value (added to its current value when relative) and
        // tweens back to where it was.
        public static T From<T>(this T t) where T : Tweener
        {
            t.isFrom = true;
            t.SettingsChanged();
            return t;
        }

        // Starts from fromValue (set on the target at once when setImmediately) towards the end value.
        public static TweenerCore<T> From<T>(this TweenerCore<T> t, T fromValue, bool setImmediately = true)
        {
            t.SetFromValue(fromValue, setImmediately);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            t.onWaypointChange = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t != null)
                s.AddTween(t, s.duration);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback, s.duration);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// This stub kills, completes, pauses or plays a tween nested in a sequence like any other;
        /// DOTween refuses to control a nested tween and logs a warning.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
                return;
            if (complete)
                t.GotoEnd();
            t.KillNow();
        }

        public static void Complete(this Tween t)
        {
            if (t == null)
                return;
            t.GotoEnd();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
                t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
                t.isPlaying = true;
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying && !t.isComplete;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.isComplete;
        }

        // Waits while the tween is alive and not complete; a killed tween ends the wait.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTweenCompletion(t);
        }

        class WaitForTweenCompletion : CustomYieldInstruction
        {
            readonly Tween _tween;

            public WaitForTweenCompletion(Tween tween)
            {
                _tween = tween;
            }

            public override bool keepWaiting
            {
                get { return _tween != null && _tween.active && !_tween.isComplete; }
            }
        }
    }

    static class EaseCurves
    {
        const float Overshoot = 1.70158f;

        public static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            // This stub reads the curve at the fraction itself; DOTween scales the fraction by the
            // time of the curve's last key, so the two agree only for curves whose last key is at
            // time 1.
            if (curve != null)
                return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutCubic:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutQuint:
                    return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InExpo:
                    return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutBack:
                    {
                        float u = t - 1;
                        return 1 + (Overshoot + 1) * u * u * u + Overshoot * u * u;
                    }
                default:
                    return t * (2 - t);
            }
        }
    }

    // Runs every top-level tween once per frame, after the Update calls and coroutines.
    static class TweenManager
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static bool _hooked;

        public static void Add(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                UnityEngine.Engine.AfterUpdate += Update;
            }
            _tweens.Add(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in _tweens.ToArray())
            {
                if (t.parent == null)
                {
                    // Safe mode: a tween whose getter or setter throws (a null target) is killed
                    // and the others run on.
                    try
                    {
                        t.Advance(dt);
                    }
                    catch (Exception e)
                    {
                        t.KillNow();
                        Debug.LogWarning("A tween was killed: " + e.Message);
                    }
                }
            }
            _tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        public static int KillAll(bool complete)
        {
            int count = 0;
            foreach (var t in _tweens.ToArray())
            {
                if (t.parent != null || !t.active)
                    continue;
                t.Kill(complete);
                count++;
            }
            _tweens.RemoveAll(t => !t.active);
            return count;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // A tweener that moves one value of type T between a start and an end.
    public class TweenerCore<T> : Tweener
    {
        readonly Func<T> _getter;
        readonly Action<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        readonly Func<T, T, T> _add;
        readonly T _endValue;
        bool _captured;
        T _current;
        bool _hasFromValue;
        T _fromValue;
        T _start;
        T _end;

        internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            _add = add;
            this.duration = duration;
        }

        void Capture()
        {
            if (_captured)
                return;
            _captured = true;
            _current = _getter();
        }

        void Compute()
        {
            if (_hasFromValue)
            {
                _start = _fromValue;
                _end = isRelative ? _add(_fromValue, _endValue) : _endValue;
            }
            else if (isFrom)
            {
                _start = isRelative ? _add(_current, _endValue) : _endValue;
                _end = _current;
            }
            else
            {
                _start = _current;
                _end = isRelative ? _add(_current, _endValue) : _endValue;
            }
        }

        internal void SetFromValue(T fromValue, bool setImmediately)
        {
            _hasFromValue = true;
            _fromValue = fromValue;
            _captured = true;
            Compute();
            if (setImmediately)
                _setter(_start);
        }

        internal override void SettingsChanged()
        {
            if (!isFrom && !_captured)
                return;
            Capture();
            Compute();
            if (isFrom && !started)
                _setter(_start);
        }

        internal override void Startup()
        {
            Capture();
            Compute();
        }

        internal override void Apply(float easedT)
        {
            _setter(_lerp(_start, _end, easedT));
        }
    }
}
