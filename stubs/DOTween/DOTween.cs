// Stand-in for DOTween's core (DG.Tweening): tweeners and sequences advanced once a frame from Engine.LateTick, with eases,
// delays, loops, callbacks, SetLink, and safe-mode kills of tweens whose target or linked object was destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Linear, OutQuad, InOutCubic, InExpo, OutExpo, OutBack, OutFlash }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>A tweener or a sequence: the timing, loops, callbacks and link both share.</summary>
    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        internal Object target;
        internal GameObject link;
        internal Sequence parent;
        internal float duration, delay, elapsedDelay, position, seqStart, overshoot = 1.70158f;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease;
        internal bool active = true, playing = true, started, completed, relative, independent;
        internal TweenCallback onStart, onComplete, onStep;

        internal float Total => duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;
        /// <summary>False once the target or the linked object is destroyed (DOTween's safe mode and SetLink kill it then).</summary>
        private bool Alive => !(target is not null && target._destroyed) && !(link is not null && link._destroyed);

        /// <summary>Captures start values when the tween first plays, after its delay.</summary>
        internal virtual void Startup() { }
        /// <summary>Shows the tween at eased progress e of one loop.</summary>
        internal abstract void Evaluate(float e);

        internal static void Call(TweenCallback cb)
        {
            try { cb?.Invoke(); } catch (Exception e) { Engine.ReportException(e); }
        }

        internal void Advance(float dt)
        {
            if (!Alive) { DoKill(); return; }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Eps) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            Goto(position + dt);
        }

        /// <summary>Moves to a position on the whole timeline (loops included, delay excluded).</summary>
        internal void Goto(float full)
        {
            if (!Alive) { DoKill(); return; }
            full = Math.Clamp(full, 0f, Total);
            if (started && full == position) return;
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
                if (!active) return;
            }
            var done = full >= Total - Eps;
            var l = done ? Math.Max(loops, 1) - 1 : (int)(full / duration);
            for (; loop < l; loop++) Show(loop, 1f);
            loop = l;
            Show(l, done ? 1f : (full - l * duration) / duration);
            position = full;
            if (!active) return;
            if (!done) { completed = false; return; }
            if (completed) return;
            completed = true;
            Call(onStep);
            Call(onComplete);
            if (parent == null) DoKill();
        }

        private void Show(int l, float k) =>
            Evaluate(Eases.Eval(ease, loopType == LoopType.Yoyo && l % 2 == 1 ? 1f - k : k, overshoot));

        internal virtual void DoKill(bool complete = false)
        {
            if (!active) return;
            if (complete && loops >= 0) Goto(Total);
            if (!active) return;
            active = false;
            TweenManager.tweens.Remove(this);
        }
    }

    /// <summary>Tweens one value: startup captures where it starts, apply shows eased progress.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal Tweener(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            ease = Ease.OutQuad;
            TweenManager.tweens.Add(this);
        }

        internal override void Startup() => startup?.Invoke();
        internal override void Evaluate(float e) => apply(e);
    }

    /// <summary>Plays nested tweens on one timeline; a nested tween's own delay shifts where it starts.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _children = new();
        private float _lastInsert;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.tweens.Add(this);
        }

        private Sequence Insert(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this || started) return this;
            TweenManager.tweens.Remove(t);
            t.parent = this;
            _lastInsert = at;
            if (t.loops < 0) t.loops = 1;
            t.seqStart = at + t.delay;
            duration = Math.Max(duration, t.seqStart + t.Total);
            var i = _children.FindIndex(c => c.seqStart > t.seqStart);
            _children.Insert(i < 0 ? _children.Count : i, t);
            return this;
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(_lastInsert, t);
        public Sequence AppendInterval(float interval)
        {
            if (!started) { _lastInsert = duration; duration += interval; }
            return this;
        }

        internal override void Evaluate(float e)
        {
            var pos = e * duration;
            foreach (var c in _children.ToArray())
                if (c.active && (c.started || pos >= c.seqStart - Eps)) c.Goto(pos - c.seqStart);
        }

        internal override void DoKill(bool complete = false)
        {
            if (!active) return;
            base.DoKill(complete);
            if (!active) foreach (var c in _children) c.DoKill();
        }
    }

    /// <summary>The running top-level tweens and the per-frame update.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new();

        static TweenManager() => Hook();

        /// <summary>Subscribes once to the engine's frame and reset hooks (again after a reset, in case they were cleared).</summary>
        private static void Hook()
        {
            Engine.LateTick -= Update; Engine.LateTick += Update;
            Engine.Resetting -= Reset; Engine.Resetting += Reset;
        }

        private static void Reset()
        {
            tweens.Clear();
            Hook();
        }

        private static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                try { t.Advance(t.independent ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Engine.ReportException(e); t.DoKill(); }
            }
        }
    }

    internal static class Eases
    {
        /// <summary>Eased progress; s is the overshoot (Back) or the number of flashes (Flash).</summary>
        internal static float Eval(Ease ease, float k, float s)
        {
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InOutCubic: return k < 0.5f ? 4f * k * k * k : 1f - MathF.Pow(2f - 2f * k, 3f) / 2f;
                case Ease.InExpo: return k <= 0f ? 0f : MathF.Pow(2f, 10f * (k - 1f));
                case Ease.OutExpo: return k >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * k);
                case Ease.OutBack: k -= 1f; return k * k * ((s + 1f) * k + s) + 1f;
                case Ease.OutFlash:
                    // s flashes, each easing out: to the end value and back in turn, so an even count ends at the start.
                    var n = Math.Max(1, (int)s);
                    var seg = Math.Min((int)(k * n), n - 1);
                    var u = k * n - seg;
                    var v = 1f - (1f - u) * (1f - u);
                    return seg % 2 == 0 ? v : 1f - v;
                default: return 1f - (1f - k) * (1f - k); // OutQuad, DOTween's default ease
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new();

        /// <summary>Kills every running tween (completing it first if asked) and returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            var all = TweenManager.tweens.ToArray();
            foreach (var t in all) t.DoKill(complete);
            return all.Length;
        }

        /// <summary>Pool sizes mean nothing here.</summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds; by default in unscaled time, as DOTween does.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            new Sequence { duration = Math.Max(0f, delay), independent = ignoreTimeScale, onStep = callback };

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            new(null, duration) { apply = e => Tween.Call(() => onVirtualUpdate(Mathf.LerpUnclamped(from, to, e))) };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t == null ? t : SetEase(t, ease, t.overshoot);
        /// <summary>overshoot: of Back eases; for Flash eases the whole number of flashes.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t == null) return t;
            t.ease = ease;
            t.overshoot = ease == Ease.OutFlash ? (int)overshoot : overshoot;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.parent == null && !t.started) t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => t == null ? t : SetLoops(t, loops, t.loopType);
        /// <summary>-1 loops forever (once when nested in a sequence).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.parent != null || t.started) return t;
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value is added to the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && !t.started) t.relative = true;
            return t;
        }

        /// <summary>Kills the tween when the object is destroyed (DOTween's default KillOnDestroy); one link per tween.</summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            if (t != null && t.parent == null && gameObject) t.link = gameObject;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete it first jumps to the end and runs OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = true;
            return t;
        }
    }
}
