// Stand-in for the DOTween tween library (namespace DG.Tweening): linear tweens of float, int,
// Vector3 and the shortcuts the scripts call, advanced once a frame on scaled time by
// EngineLoop.onUpdate. The start value is read on a tween's first update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum LoopType { Restart, Yoyo }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal bool relative, started, active = true;
        internal float elapsed;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        public void Kill() => active = false;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal void Update(float dt)
        {
            try
            {
                if (!(target is null) && target == null)
                {
                    active = false;
                    return;
                }
                if (!started)
                {
                    started = true;
                    Begin();
                    onStart?.Invoke();
                    if (!active)
                    {
                        return;
                    }
                }
                elapsed += dt;
                while (duration > 0 && elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
                {
                    elapsed -= duration;
                    completedLoops++;
                }
                bool finished = loops >= 0 && completedLoops + 1 >= loops && elapsed >= duration;
                // Progress is always linear in elapsed time, while the library eases with OutQuad
                // by default, so mid-tween values differ from the library's though the end values
                // match.
                float t = finished || duration <= 0 ? 1 : elapsed / duration;
                Apply(loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? 1 - t : t);
                onUpdate?.Invoke();
                if (finished && active)
                {
                    active = false;
                    onComplete?.Invoke();
                }
            }
            catch (Exception ex)
            {
                active = false;
                UnityEngine.Debug.LogException(ex);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration) : base(target, duration) { }
    }

    sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T> endValue;
        readonly Func<T, T, T> add;
        readonly Func<T, T, float, T> lerp;
        T from, to;

        internal ValueTweener(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, Func<T> endValue,
            float duration, Func<T, T, T> add, Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.add = add;
            this.lerp = lerp;
        }

        internal override void Begin()
        {
            from = getter();
            to = relative && add != null ? add(from, endValue()) : endValue();
        }

        internal override void Apply(float t) => setter(lerp(from, to, t));
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.onUpdate += Tick;
        }

        /// <summary>
        /// Ignores all three arguments, whereas the library's Init sets up recycling, safe mode and
        /// logging from them.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            To(null, getter, setter, endValue, duration);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(null, getter, setter, () => endValue, duration, (a, b) => a + b, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To(null, getter, setter, endValue, duration);

        /// <summary>Drops every tween (a host resetting the game calls this).</summary>
        public static void KillAll()
        {
            // Kills without completing and returns nothing, whereas the library's KillAll returns
            // how many tweens it killed and can complete them first.
            tweens.ForEach(t => t.active = false);
            tweens.Clear();
        }

        internal static Tweener To(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(target, getter, setter, () => endValue, duration, (a, b) => a + b, (a, b, t) => a + (b - a) * t);

        internal static Tweener To(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(target, getter, setter, () => endValue, duration, (a, b) => a + b, Vector3.LerpUnclamped);

        internal static void Add(Tween t) => tweens.Add(t);

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    t.Update(dt);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.position, x => target.position = x, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localScale, x => target.localScale = x, Vector3.one * endValue, duration);

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration) =>
            new ValueTweener<Quaternion>(target, () => target.rotation, x => target.rotation = x,
                () => Quaternion.LookRotation(towards - target.position), duration, null, Quaternion.Slerp);

        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration) =>
            DOTween.To(target, () => target.mainTextureOffset, x => target.mainTextureOffset = x, endValue, duration);

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration) =>
            DOTween.To(target, () => target.fieldOfView, x => target.fieldOfView = x, endValue, duration);
    }
}
