// Part of the plain stand-in for DOTween: tweens and delay sequences advanced by the Unity stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutExpo,
    }

    public enum LoopType
    {
        Restart,
        Incremental,
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool killed;
        float elapsed;
        int loopsDone;
        bool started;

        protected Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        protected virtual void Begin()
        {
        }

        protected virtual void Apply(float t)
        {
        }

        protected virtual void NextIncrement()
        {
        }

        // Moves the tween on by dt seconds; true when it has ended.
        internal bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            while (duration > 0 && elapsed >= duration && (loops < 0 || loopsDone < loops - 1))
            {
                elapsed -= duration;
                loopsDone++;
                Apply(1f);
                if (loopType == LoopType.Incremental)
                {
                    NextIncrement();
                }
            }
            if (duration <= 0 || elapsed >= duration)
            {
                Apply(1f);
                return true;
            }
            Apply(Evaluate(elapsed / duration));
            return false;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutExpo:
                    return 1f - (float)Math.Pow(2, -10 * t);
                default:
                    return t * (2f - t);
            }
        }
    }

    // Tweens one Vector3 value read and written through the target.
    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        Vector3 start;
        Vector3 end;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
        }

        protected override void Begin()
        {
            start = getter();
        }

        protected override void Apply(float t)
        {
            setter(start + (end - start) * t);
        }

        protected override void NextIncrement()
        {
            Vector3 delta = end - start;
            start = end;
            end += delta;
        }
    }

    public sealed class Sequence : Tween
    {
        internal Sequence() : base(null, 0f)
        {
            ease = Ease.Linear;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool subscribed;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            if (!subscribed)
            {
                subscribed = true;
                UnityHost.Tick += Update;
            }
            tweens.Add(tween);
        }

        static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                // A tween on a destroyed object is dropped silently.
                if ((object)t.target != null && t.target == null)
                {
                    t.killed = true;
                }
                else if (t.Advance(deltaTime))
                {
                    t.killed = true;
                    t.onComplete?.Invoke();
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        // Ends tweens at once; with complete they jump to their end and run OnComplete.
        internal static int Kill(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !match(t))
                {
                    continue;
                }
                t.killed = true;
                count++;
                if (complete && t.loops >= 0)
                {
                    t.Advance(float.MaxValue);
                    t.onComplete?.Invoke();
                }
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            return Kill(t => true, complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Finished tweens are always removed: nothing here restarts a tween.
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            // The autoKillOnCompletion argument is ignored in this stub; in DOTween, passing false
            // keeps a completed tween alive so it can be rewound or played again.
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        // The one-axis scales leave the other axes to whoever else changes them.
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localScale.x, 0, 0), v =>
            {
                Vector3 s = target.localScale;
                s.x = v.x;
                target.localScale = s;
            }, new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localScale.y, 0, 0), v =>
            {
                Vector3 s = target.localScale;
                s.y = v.x;
                target.localScale = s;
            }, new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // Each Euler angle is interpolated on its own, starting from the value Unity reports.
            // A turn from 350 to 10 degrees therefore goes back through 180. DOTween's default
            // RotateMode.Fast takes the shorter way instead.
            return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored in this stub; in DOTween, passing true rounds the
            // tweened position to whole numbers.
            return new Tweener(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        // Kills the tweens of this target.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(t => (object)t.target == target, complete);
        }
    }
}
