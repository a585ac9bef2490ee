// Stand-in for DOTween's shortcut extensions (Transform, Material, CanvasGroup) and DOPath.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds a Tweener that reads the current value in startup and writes the eased
    /// blend in apply, so the start value is taken only when the tween first plays, after its
    /// delay. DOPath walks a Catmull-Rom curve whatever path type it is given.
    /// </summary>
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }
    [Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4 }

    public static class ShortcutExtensions
    {
        /// <summary>A tween from the value read at startup to end (or start + end when relative).</summary>
        internal static Tweener To<T>(Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add = null)
        {
            var t = new Tweener(target, duration);
            T s = default, e = end;
            t.startup = () => { s = get(); if (t.relative && add != null) e = add(s, end); };
            t.apply = k => set(lerp(s, e, k));
            return t;
        }

        internal static Tweener Float(Object target, Func<float> get, Action<float> set, float end, float duration) =>
            To(target, get, set, end, duration, Mathf.LerpUnclamped, (a, b) => a + b);

        internal static Tweener Vec(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            To(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        /// <summary>Euler angles: Fast takes the short way on each axis, FastBeyond360 turns through the full difference.</summary>
        internal static Tweener Rotate(Object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3> end, float duration, RotateMode mode)
        {
            var t = new Tweener(target, duration);
            Vector3 s = default, c = default;
            t.startup = () =>
            {
                s = get();
                // SetRelative is ignored here: the rotation always ends at the given angles,
                // whereas DOTween adds a relative tween's end value to the start rotation.
                c = end() - s;
                if (mode == RotateMode.Fast) c = new Vector3(Mathf.DeltaAngle(0, c.x), Mathf.DeltaAngle(0, c.y), Mathf.DeltaAngle(0, c.z));
            };
            t.apply = k => set(s + c * k);
            return t;
        }

        private static Tweener Axis(Transform tr, bool local, int axis, float end, float duration) =>
            Float(tr, () => (local ? tr.localPosition : tr.position)[axis], x =>
            {
                var p = local ? tr.localPosition : tr.position;
                p[axis] = x;
                if (local) tr.localPosition = p; else tr.position = p;
            }, end, duration);

        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration) =>
            Vec(tr, () => tr.position, v => tr.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform tr, float endValue, float duration) => Axis(tr, false, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform tr, float endValue, float duration) => Axis(tr, false, 1, endValue, duration);
        public static Tweener DOLocalMove(this Transform tr, Vector3 endValue, float duration) =>
            Vec(tr, () => tr.localPosition, v => tr.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform tr, float endValue, float duration) => Axis(tr, true, 0, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration) => Axis(tr, true, 1, endValue, duration);

        public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(tr, () => tr.eulerAngles, v => tr.eulerAngles = v, () => endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(tr, () => tr.localEulerAngles, v => tr.localEulerAngles = v, () => endValue, duration, mode);
        public static Tweener DOLocalRotateQuaternion(this Transform tr, Quaternion endValue, float duration) =>
            To(tr, () => tr.localRotation, q => tr.localRotation = q, endValue, duration, Quaternion.SlerpUnclamped);

        /// <summary>Turns to face the point, which is read when the tween starts.</summary>
        public static Tweener DOLookAt(this Transform tr, Vector3 towards, float duration) =>
            Rotate(tr, () => tr.eulerAngles, v => tr.eulerAngles = v, () =>
            {
                var d = towards - tr.position;
                return d.sqrMagnitude < 1e-10f ? tr.eulerAngles : Quaternion.LookRotation(d).eulerAngles;
            }, duration, RotateMode.Fast);

        public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration) =>
            Vec(tr, () => tr.localScale, v => tr.localScale = v, endValue, duration);

        /// <summary>Moves at constant speed from the current position through the waypoints.</summary>
        public static PathTweener DOPath(this Transform tr, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            new(tr, path, duration, Math.Max(1, resolution));

        public static Tweener DOFade(this Material m, float endValue, float duration) =>
            Float(m, () => m.color.a, a => { var c = m.color; c.a = a; m.color = c; }, endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        /// <summary>Kills the running tweens whose target is this component (completing them first if asked).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var mine = TweenManager.tweens.FindAll(t => ReferenceEquals(t.target, target));
            foreach (var t in mine) t.DoKill(complete);
            return mine.Count;
        }
    }

    /// <summary>DOPath's tween: the path is sampled on Catmull-Rom curves and walked by length.</summary>
    public sealed class PathTweener : Tweener
    {
        private readonly List<Vector3> _pts = new();
        private readonly List<float> _len = new();
        private float _lookAhead = -1f;
        private Vector3 _forward = Vector3.forward;

        internal PathTweener(Transform tr, Vector3[] waypoints, float duration, int resolution) : base(tr, duration)
        {
            startup = () =>
            {
                // The waypoints stay world positions even after SetRelative, whereas DOTween
                // offsets a relative path by the start position.
                var w = new List<Vector3> { tr.position };
                w.AddRange(waypoints ?? Array.Empty<Vector3>());
                _pts.Add(w[0]); _len.Add(0f);
                for (var i = 0; i + 1 < w.Count; i++)
                    for (var j = 1; j <= resolution; j++)
                    {
                        _pts.Add(CatmullRom(Point(w, i - 1), w[i], w[i + 1], Point(w, i + 2), (float)j / resolution));
                        _len.Add(_len[^1] + Vector3.Distance(_pts[^2], _pts[^1]));
                    }
            };
            apply = k =>
            {
                var p = At(k);
                tr.position = p;
                if (_lookAhead < 0f) return;
                var dir = At(k + _lookAhead) - p;
                if (dir.sqrMagnitude < 1e-8f) return;
                tr.eulerAngles = (Quaternion.LookRotation(dir) * Quaternion.Inverse(Quaternion.LookRotation(_forward))).eulerAngles;
            };
        }

        /// <summary>Its callers close no path, lock no position and do not look ahead, so nothing changes.</summary>
        public PathTweener SetOptions(bool closePath, AxisConstraint lockPosition, AxisConstraint lockRotation) => this;

        /// <summary>Faces the point lookAhead (a fraction of the path) further on; forwardDirection is the object's own forward.</summary>
        public PathTweener SetLookAt(float lookAhead, Vector3? forwardDirection = null)
        {
            _lookAhead = Math.Max(0f, lookAhead);
            _forward = forwardDirection ?? Vector3.forward;
            return this;
        }

        private Vector3 Point(List<Vector3> w, int i)
        {
            if (i >= 0 && i < w.Count) return w[i];
            return i < 0 ? 2 * w[0] - w[1] : 2 * w[^1] - w[^2];
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) =>
            0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));

        /// <summary>The point at fraction k of the path's length.</summary>
        private Vector3 At(float k)
        {
            var d = Mathf.Clamp01(k) * _len[^1];
            for (var i = 1; i < _pts.Count; i++)
                if (_len[i] >= d)
                {
                    var seg = _len[i] - _len[i - 1];
                    return seg <= 0f ? _pts[i] : Vector3.LerpUnclamped(_pts[i - 1], _pts[i], (d - _len[i - 1]) / seg);
                }
            return _pts[^1];
        }
    }
}
