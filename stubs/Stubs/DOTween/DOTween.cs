// Stand-in for DOTween (DG.Tweening): tweens that really move positions, rotations, scales, alphas
// and floats over the simulated time of the engine stand-in, with easing, loops, ids, killing
// and the onUpdate/onComplete callbacks. Only what the game calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        Linear,
        InSine,
        InBack,
        OutBack,
        InBounce,
        OutCubic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onUpdate;

        internal object id;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool killed;
        internal readonly Component target;
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float elapsed;
        bool begun;

        internal Tween(Component target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        /// <summary>Moves the tween on by dt; returns false once it has completed.</summary>
        internal bool Update(float dt)
        {
            if (!begun)
            {
                begun = true;
                begin();
            }
            elapsed += dt;
            bool done = duration <= 0 || (loops >= 0 && elapsed >= duration * Math.Max(loops, 1));
            float position;
            int cycle;
            if (done)
            {
                cycle = Math.Max(loops, 1) - 1;
                position = 1;
            }
            else
            {
                cycle = (int)(elapsed / duration);
                position = (elapsed - cycle * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
            {
                position = 1 - position;
            }
            apply(Easing.Evaluate(ease, position));
            onUpdate?.Invoke();
            if (done)
            {
                onComplete?.Invoke();
            }
            return !done;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Component target, float duration, Action begin, Action<float> apply) : base(target, duration, begin, apply)
        {
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Simulation.Tick += Update;
            Simulation.Cleared += tweens.Clear;
        }

        internal static Tweener Add(Component target, float duration, Action begin, Action<float> apply)
        {
            Tweener tween = new Tweener(target, duration, begin, apply);
            tweens.Add(tween);
            return tween;
        }

        static void Update(float dt)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target != null && !tween.target.gameObject.inScene)
                {
                    tweens.Remove(tween);
                }
                else
                {
                    bool running = false;
                    Simulation.Guard(() => running = tween.Update(dt));
                    if (!running)
                    {
                        tweens.Remove(tween);
                    }
                }
            }
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Add(null, duration, () => from = getter(), p => setter(from + (endValue - from) * p));
        }

        /// <summary>Stops for good every tween with this id or on this target; returns how many.</summary>
        public static int Kill(object targetOrId)
        {
            List<Tween> killed = tweens.FindAll(tween => Equals(tween.id, targetOrId) || ReferenceEquals(tween.target, targetOrId));
            foreach (Tween tween in killed)
            {
                tween.killed = true;
                tweens.Remove(tween);
            }
            return killed.Count;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target) => DOTween.Kill(target);

        static Tweener Move(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = default;
            Vector3 to = default;
            return DOTween.Add(target, duration, () =>
            {
                from = get();
                to = end(from);
            }, p => set(Vector3.Lerp(from, to, p)));
        }

        /// <summary>
        /// The snapping argument is ignored here and in the other move shortcuts below, while
        /// DOTween rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Move(target, duration, () => target.localPosition, v => target.localPosition = v, from => endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Move(target, duration, () => target.localPosition, v => target.localPosition = v, from => new Vector3(endValue, from.y, from.z));

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Move(target, duration, () => target.localPosition, v => target.localPosition = v, from => new Vector3(from.x, endValue, from.z));

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Move(target, duration, () => target.position, v => target.position = v, from => endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Move(target, duration, () => target.position, v => target.position = v, from => new Vector3(from.x, endValue, from.z));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Move(target, duration, () => target.localScale, v => target.localScale = v, from => endValue);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            Move(target, duration, () => target.localScale, v => target.localScale = v, from => new Vector3(endValue, from.y, from.z));

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Move(target, duration, () => target.localScale, v => target.localScale = v, from => new Vector3(from.x, endValue, from.z));

        /// <summary>Turns to the given world Euler angles, each axis the short way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, duration, () => target.rotation, r => target.rotation = r, endValue, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, duration, () => target.localRotation, r => target.localRotation = r, endValue, mode);

        static Tweener Rotate(Transform target, float duration, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, RotateMode mode)
        {
            Quaternion start = default;
            Vector3 from = default;
            Vector3 change = default;
            return DOTween.Add(target, duration, () =>
            {
                start = get();
                from = start.eulerAngles;
                change = mode == RotateMode.LocalAxisAdd
                    ? endValue
                    : new Vector3(Shortest(endValue.x - from.x), Shortest(endValue.y - from.y), Shortest(endValue.z - from.z));
            }, p => set(mode == RotateMode.LocalAxisAdd ? Quaternion.Multiply(start, Quaternion.Euler(change * p)) : Quaternion.Euler(Vector3.Add(from, change * p))));
        }

        static float Shortest(float degrees)
        {
            degrees %= 360;
            return degrees > 180 ? degrees - 360 : degrees < -180 ? degrees + 360 : degrees;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(target, duration, () => from = target.alpha, p => target.alpha = from + (endValue - from) * p);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops -1 repeats for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            t.id = objectId;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>The standard easing curves, position 0..1 in, eased position out.</summary>
    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InBounce:
                    return 1 - OutBounce(1 - t);
                case Ease.OutCubic:
                    t -= 1;
                    return t * t * t + 1;
                default:
                    return -t * (t - 2);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
