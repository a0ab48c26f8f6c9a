// Stand-in for DOTween's shortcut extensions (DOMove, DOFade, DOJump, DOPath...): each one tweens
// the named property of its target on the frame loop. Written from the game's callers.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3> Vector3Tween(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            Action<Vector3> set = snapping
                ? v => setter(new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)))
                : setter;
            var t = new TweenerCore<Vector3>(getter, set, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
            t.target = target;
            return t;
        }

        static TweenerCore<Vector2> Vector2Tween(object target, Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration, bool snapping)
        {
            Action<Vector2> set = snapping
                ? v => setter(new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)))
                : setter;
            var t = new TweenerCore<Vector2>(getter, set, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b);
            t.target = target;
            return t;
        }

        static TweenerCore<float> FloatTween(object target, Func<float> getter, Action<float> setter, float endValue, float duration, bool snapping = false)
        {
            Action<float> set = snapping ? v => setter((float)Math.Round(v)) : setter;
            var t = new TweenerCore<float>(getter, set, endValue, duration, Mathf.LerpUnclamped, (a, b) => a + b);
            t.target = target;
            return t;
        }

        static TweenerCore<Color> ColorTween(object target, Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            var t = new TweenerCore<Color>(getter, setter, endValue, duration, Color.LerpUnclamped, (a, b) => a + b);
            t.target = target;
            return t;
        }

        // The alpha of a colour, the other channels left as they are at each step.
        static TweenerCore<float> AlphaTween(object target, Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            return FloatTween(target, () => getter().a, a =>
            {
                Color c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration);
        }

        // Transform

        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static TweenerCore<float> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new RotateTweener(target, endValue, duration);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            int steps = Math.Max(2, (int)Math.Round(vibrato * duration));
            var offsets = new List<Vector3> { Vector3.zero };
            for (int i = 0; i < steps; i++)
            {
                float decay = 1 - i / (float)steps;
                offsets.Add(i % 2 == 0 ? punch * decay : punch * (-elasticity * decay));
            }
            offsets.Add(Vector3.zero);
            return new OffsetTweener(target, offsets, duration, snapping);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int steps = Math.Max(2, (int)Math.Round(vibrato * duration));
            var offsets = new List<Vector3> { Vector3.zero };
            // The starting angle and each turn come from a generator with a fixed seed, so a shake
            // follows the same pattern from one run to the next; DOTween draws its shake angles
            // from UnityEngine.Random instead.
            float angle = (float)(ShakeRandom.NextDouble() * 360);
            for (int i = 0; i < steps; i++)
            {
                float amplitude = fadeOut ? strength * (1 - i / (float)steps) : strength;
                angle += 180 + (float)(ShakeRandom.NextDouble() * 2 - 1) * randomness;
                float rad = angle * Mathf.Deg2Rad;
                offsets.Add(new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * amplitude);
            }
            offsets.Add(Vector3.zero);
            return new OffsetTweener(target, offsets, duration, snapping);
        }

        // Shakes draw from their own generator so they leave the game's random sequence alone.
        static readonly System.Random ShakeRandom = new System.Random(1);

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return new BlendableMoveTweener(target, byValue, duration, snapping);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return JumpSequence(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return JumpSequence(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        static Sequence JumpSequence(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            var jump = new JumpTweener(getter, setter, endValue, jumpPower, numJumps, duration, snapping);
            jump.target = target;
            var s = DOTween.Sequence();
            s.target = target;
            s.Append(jump);
            return s;
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new PathTweener(target, path, duration);
        }

        // RectTransform

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static TweenerCore<Vector2> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }

        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return JumpSequence(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        // UI, rendering, audio, camera

        public static TweenerCore<Vector2> DOMinSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, () => new Vector2(target.minWidth, target.minHeight), v =>
            {
                target.minWidth = v.x;
                target.minHeight = v.y;
            }, endValue, duration, snapping);
        }

        public static TweenerCore<float> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.value, v => target.value = v, endValue, duration, snapping);
        }

        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTween(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static TweenerCore<float> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static TweenerCore<Color> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static TweenerCore<float> DOFade(this AudioSource target, float endValue, float duration)
        {
            return FloatTween(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        public static TweenerCore<float> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return FloatTween(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);
        }

        public static TweenerCore<Color> DOColor(this tk2dBaseSprite target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    // Rotates towards Euler angles by the short way, or by the given angles when relative.
    class RotateTweener : Tweener
    {
        readonly Transform _transform;
        readonly Vector3 _endValue;
        Quaternion _start;

        public RotateTweener(Transform transform, Vector3 endValue, float duration)
        {
            _transform = transform;
            _endValue = endValue;
            this.duration = duration;
            target = transform;
        }

        internal override void Startup()
        {
            _start = _transform.rotation;
        }

        internal override void Apply(float easedT)
        {
            _transform.rotation = isRelative
                ? _start * Quaternion.Euler(_endValue * easedT)
                : Quaternion.SlerpUnclamped(_start, Quaternion.Euler(_endValue), easedT);
        }
    }

    // Moves the local position through offsets from where it started, spread evenly over the
    // duration and ending where it started (punches and shakes).
    class OffsetTweener : Tweener
    {
        readonly Transform _transform;
        readonly List<Vector3> _offsets;
        readonly bool _snapping;
        Vector3 _origin;

        public OffsetTweener(Transform transform, List<Vector3> offsets, float duration, bool snapping)
        {
            _transform = transform;
            _offsets = offsets;
            _snapping = snapping;
            this.duration = duration;
            target = transform;
        }

        internal override void Startup()
        {
            _origin = _transform.localPosition;
        }

        internal override void Apply(float easedT)
        {
            float pos = Mathf.Clamp01(easedT) * (_offsets.Count - 1);
            int i = Math.Min((int)pos, _offsets.Count - 2);
            Vector3 v = _origin + Vector3.LerpUnclamped(_offsets[i], _offsets[i + 1], pos - i);
            if (_snapping)
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            _transform.localPosition = v;
        }
    }

    // Adds its own change to the local position each step, so other tweens can move it too.
    class BlendableMoveTweener : Tweener
    {
        readonly Transform _transform;
        readonly Vector3 _byValue;
        readonly bool _snapping;
        Vector3 _applied;

        public BlendableMoveTweener(Transform transform, Vector3 byValue, float duration, bool snapping)
        {
            _transform = transform;
            _byValue = byValue;
            _snapping = snapping;
            this.duration = duration;
            target = transform;
        }

        internal override void Apply(float easedT)
        {
            Vector3 v = _byValue * easedT;
            if (_snapping)
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            _transform.localPosition += v - _applied;
            _applied = v;
        }
    }

    // Moves straight to the end value while hopping up numJumps times, jumpPower high.
    class JumpTweener : Tweener
    {
        readonly Func<Vector3> _getter;
        readonly Action<Vector3> _setter;
        readonly Vector3 _endValue;
        readonly float _jumpPower;
        readonly int _numJumps;
        readonly bool _snapping;
        Vector3 _start;

        public JumpTweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _jumpPower = jumpPower;
            _numJumps = Math.Max(1, numJumps);
            _snapping = snapping;
            this.duration = duration;
            easeType = Ease.Linear;
        }

        internal override void Startup()
        {
            _start = _getter();
        }

        internal override void Apply(float easedT)
        {
            Vector3 v = Vector3.LerpUnclamped(_start, _endValue, easedT);
            float hop = Mathf.Clamp01(easedT) * _numJumps;
            float f = hop - (float)Math.Floor(hop);
            v.y += _jumpPower * 4 * f * (1 - f);
            if (_snapping)
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            _setter(v);
        }
    }

    // Moves through the waypoints in straight lines at an even speed. Waypoint 0 is the starting
    // position; OnWaypointChange hears every waypoint index as it is reached.
    class PathTweener : Tweener
    {
        readonly Transform _transform;
        readonly Vector3[] _path;
        Vector3[] _points;
        float[] _distances;
        int _reached = -1;

        public PathTweener(Transform transform, Vector3[] path, float duration)
        {
            _transform = transform;
            _path = path;
            this.duration = duration;
            target = transform;
        }

        internal override void Startup()
        {
            _points = new Vector3[_path.Length + 1];
            _points[0] = _transform.position;
            Array.Copy(_path, 0, _points, 1, _path.Length);
            _distances = new float[_points.Length];
            for (int i = 1; i < _points.Length; i++)
                _distances[i] = _distances[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
        }

        internal override void Apply(float easedT)
        {
            float total = _distances[_distances.Length - 1];
            float d = Mathf.Clamp01(easedT) * total;
            int index = 0;
            while (index < _points.Length - 1 && _distances[index + 1] <= d)
                index++;
            if (easedT >= 1)
                index = _points.Length - 1;

            if (index >= _points.Length - 1)
            {
                _transform.position = _points[_points.Length - 1];
            }
            else
            {
                float length = _distances[index + 1] - _distances[index];
                float f = length > 0 ? (d - _distances[index]) / length : 1;
                _transform.position = Vector3.LerpUnclamped(_points[index], _points[index + 1], f);
            }

            while (_reached < index && active)
            {
                _reached++;
                onWaypointChange?.Invoke(_reached);
            }
        }
    }
}
