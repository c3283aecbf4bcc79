/*
 * Stand-in for the DOTween library (namespace DG.Tweening): the DO* shortcuts on Transform that
 * the game calls, SetEase, SetDelay, OnPlay, OnComplete, pause, play, toggle and kill by target,
 * and DOVirtual. A tween takes its start value when its delay is over; all tweens advance each
 * frame from the Update of one hidden object; a tween whose target is destroyed stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { OutQuad, Linear, InBack, OutBack }
    public enum RotateMode { Fast }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease;
        internal bool playing, paused, killed;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onPlay, onComplete;

        internal void Update(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
                return;
            if (!playing)
            {
                playing = true;
                if (begin != null)
                    begin();
                if (onPlay != null)
                    onPlay();
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            if (apply != null)
                apply(Evaluate(t));
            if (t >= 1)
                Complete();
        }

        internal void Complete()
        {
            killed = true;
            if (onComplete != null)
                onComplete();
        }

        float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>
    /// Every snapping argument below is ignored, so positions are never rounded to whole numbers,
    /// unlike DOTween, which snaps them to integers when it is true.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, false, duration, endValue, Vector3.one);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, false, duration, new Vector3(endValue, 0, 0), new Vector3(1, 0, 0));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, false, duration, new Vector3(0, endValue, 0), new Vector3(0, 1, 0));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, true, duration, endValue, Vector3.one);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, true, duration, new Vector3(endValue, 0, 0), new Vector3(1, 0, 0));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, true, duration, new Vector3(0, endValue, 0), new Vector3(0, 1, 0));
        }

        // Moves the world or the local position along the given axes.
        static Tweener Move(Transform target, bool local, float duration, Vector3 end, Vector3 axes)
        {
            if (local)
                return To(target, duration, () => target.localPosition, v => target.localPosition = v, end, axes);
            return To(target, duration, () => target.position, v => target.position = v, end, axes);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue, Vector3.one);
        }

        // Fast mode: each angle turns the short way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = new Tweener { target = target, duration = duration };
            Vector3 start = Vector3.zero, end = endValue;
            t.begin = () =>
            {
                start = target.eulerAngles;
                end = new Vector3(Turn(start.x, endValue.x), Turn(start.y, endValue.y), Turn(start.z, endValue.z));
            };
            t.apply = e => target.eulerAngles = Vector3.LerpUnclamped(start, end, e);
            return Tweens.Add(t);
        }

        static float Turn(float from, float to)
        {
            return from + (((to - from) % 360 + 540) % 360 - 180);
        }

        public static int DOPause(this Transform target) { return Tweens.Each(target, t => t.paused = true); }
        public static int DOPlay(this Transform target) { return Tweens.Each(target, t => t.paused = false); }
        public static int DOTogglePause(this Transform target) { return Tweens.Each(target, t => t.paused = !t.paused); }

        public static int DOKill(this Transform target, bool complete = false)
        {
            return Tweens.Each(target, t =>
            {
                if (complete && t.apply != null)
                    t.apply(1);
                if (complete)
                    t.Complete();
                t.killed = true;
            });
        }

        // axes holds 1 for each axis that moves; the others keep their value of the moment.
        static Tweener To(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, Vector3 axes)
        {
            Tweener t = new Tweener { target = target, duration = duration };
            Vector3 start = Vector3.zero;
            t.begin = () => start = get();
            t.apply = e =>
            {
                Vector3 now = get();
                set(now + Vector3.Scale(axes, Vector3.LerpUnclamped(start, end, e) - now));
            };
            return Tweens.Add(t);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return Tweens.Add(new Tween { delay = delay, onComplete = callback });
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return Tweens.Add(new Tweener { duration = duration, apply = e => onVirtualUpdate(from + (to - from) * e) });
        }
    }

    class Tweens : MonoBehaviour
    {
        static Tweens runner;
        readonly List<Tween> list = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
                runner = new GameObject("[DOTween]").AddComponent<Tweens>();
            runner.list.Add(t);
            return t;
        }

        internal static int Each(object target, Action<Tween> action)
        {
            int count = 0;
            if (runner != null)
                foreach (Tween t in runner.list.ToArray())
                    if (t.target == target && !t.killed)
                    {
                        action(t);
                        count++;
                    }
            return count;
        }

        void Update()
        {
            foreach (Tween t in list.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.target is UnityEngine.Object o && o == null)
                    t.killed = true;
                else if (!t.paused)
                    Host.Guard(() => t.Update(Time.deltaTime));
            }
            list.RemoveAll(t => t.killed);
        }
    }
}
