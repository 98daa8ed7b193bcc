// Stand-in for the DOTween tween library (DG.Tweening): the tweens, sequences and settings the game
// calls, moved frame by frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutCubic }

    public enum UpdateType { Normal }

    /// <summary>
    /// Something that runs over a duration and calls onComplete at its end.
    /// </summary>
    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, killed;
        internal TweenCallback onComplete;

        /// <summary>
        /// Moves to a time from the start; true when it has ended or its target is gone.
        /// </summary>
        internal bool Goto(float time)
        {
            elapsed = Math.Min(time, duration);
            if (!Apply(elapsed))
                return true;
            if (elapsed < duration)
                return false;
            if (onComplete != null)
                onComplete();
            return true;
        }

        protected abstract bool Apply(float time);
    }

    /// <summary>
    /// Sets one value of a target from the eased share of the time passed.
    /// </summary>
    public class Tweener : Tween
    {
        UnityEngine.Object target;
        Action<float> set;

        internal Tweener(UnityEngine.Object target, float duration, Action<float> set)
        {
            this.target = target;
            this.duration = duration;
            this.set = set;
            TweenRunner.Add(this);
        }

        protected override bool Apply(float time)
        {
            if (!target)
                return false;
            float t = time / duration;
            switch (ease)
            {
                case Ease.Linear: set(t); break;
                case Ease.OutCubic: set(1f - (1f - t) * (1f - t) * (1f - t)); break;
                default: set(1f - (1f - t) * (1f - t)); break;
            }
            return true;
        }
    }

    /// <summary>
    /// Joined tweens run together from its start; each callback runs at the time it was appended.
    /// </summary>
    public class Sequence : Tween
    {
        internal readonly List<Tween> tweens = new List<Tween>();
        internal readonly List<KeyValuePair<float, TweenCallback>> calls = new List<KeyValuePair<float, TweenCallback>>();

        internal Sequence()
        {
            TweenRunner.Add(this);
        }

        protected override bool Apply(float time)
        {
            tweens.RemoveAll(t => t.killed || t.Goto(time));
            while (calls.Count > 0 && calls[0].Key <= time)
            {
                TweenCallback call = calls[0].Value;
                calls.RemoveAt(0);
                call();
            }
            return true;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return new Tweener(target, duration, e => target.localScale = Vector3.Lerp(from, endValue, e));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return new Tweener(target, duration, e => target.localPosition = Vector3.Lerp(from, endValue, e));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = EulerAngles(target.localRotation);
            return new Tweener(target, duration, e => target.localRotation = Quaternion.Euler(Vector3.Lerp(from, endValue, e)));
        }

        /// <summary>
        /// Turns on top of the rotation it starts from, by the share of byValue reached.
        /// </summary>
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            Quaternion from = target.localRotation;
            return new Tweener(target, duration, e => target.localRotation = from * Quaternion.Euler(byValue * e));
        }

        public static Tweener DOFade(this Image target, float endAlpha, float duration)
        {
            float from = target.color.a;
            return new Tweener(target, duration, e =>
            {
                Color c = target.color;
                c.a = Mathf.Lerp(from, endAlpha, e);
                target.color = c;
            });
        }

        /// <summary>
        /// The angles in degrees that Quaternion.Euler turns into q (z, then x, then y).
        /// </summary>
        static Vector3 EulerAngles(Quaternion q)
        {
            const double deg = 180 / Math.PI;
            return new Vector3(
                (float)(Math.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1)) * deg),
                (float)(Math.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y)) * deg),
                (float)(Math.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z)) * deg));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// With isIndependentUpdate the tween runs on unscaled time, so a paused game does not stop it.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// The tween leaves the runner and runs from the sequence's start.
        /// </summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            TweenRunner.Remove(t);
            s.tweens.Add(t);
            s.duration = Math.Max(s.duration, t.duration);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.calls.Add(new KeyValuePair<float, TweenCallback>(s.duration, callback));
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            t.killed = true;
        }
    }

    /// <summary>
    /// The hidden object whose Update moves every live tween. Made on first use and kept across
    /// scenes; a destroyed one is made again, without the tweens it held.
    /// </summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> live = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.live.Add(t);
        }

        internal static void Remove(Tween t)
        {
            runner.live.Remove(t);
        }

        void Update()
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.killed || t.Goto(t.elapsed + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)))
                    live.Remove(t);
            }
        }
    }
}
