// Replacement for DOTween (DG.Tweening), written from the game's calls: the shortcut tweens on a
// Camera, Transform, RectTransform and SpriteRenderer, SetLoops, OnComplete and DOKill. Tweens
// advance with the frames in a hidden "[DOTween]" runner by Time.deltaTime, linearly, reach their
// end value at their duration, run OnComplete once at the end of the last loop and are removed;
// SetLoops(-1) repeats until DOKill. A tween whose target was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal int loops = 1, completedLoops;
        internal TweenCallback onComplete;
        internal bool started, killed;
        internal Action startup;
        internal Action<float> apply;

        internal bool Finite => loops >= 0;

        void Begin()
        {
            if (started) return;
            started = true;
            startup?.Invoke();
        }

        /// <summary>Moves the tween on by dt; true once its last loop has ended.</summary>
        internal bool Advance(float dt)
        {
            Begin();
            elapsed += dt;
            while (elapsed >= duration - 1e-4f)
            {
                apply(1);
                completedLoops++;
                if (Finite && completedLoops >= Math.Max(loops, 1)) return true;
                if (duration <= 0) return false;
                elapsed -= duration;
            }
            apply(Mathf.Clamp01(elapsed / duration));
            return false;
        }

        /// <summary>Jumps to the end values.</summary>
        internal void Complete()
        {
            Begin();
            apply(1);
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        /// <summary>How many times the tween runs; -1 repeats until it is killed.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        /// <summary>Runs once when the tween ends (after its last loop), not when it is killed.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float from = 0;
            return TweenRunner.Add(target, duration, () => from = target.orthographicSize,
                t => target.orthographicSize = Mathf.Lerp(from, endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return TweenRunner.Add(target, duration, () => from = target.position,
                t => target.position = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            var from = Vector2.zero;
            return TweenRunner.Add(target, duration, () => from = target.sizeDelta,
                t => target.sizeDelta = from + (endValue - from) * t);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            var from = Color.white;
            return TweenRunner.Add(target, duration, () => from = target.color,
                t => target.color = new Color(from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t,
                    from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t));
        }

        /// <summary>Shakes the scale and ends on the scale it started from (see ShakeOptions).</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            var points = ShakeOptions.Points(duration, strength, vibrato);
            int n = points.Length - 1;
            var from = Vector3.one;
            return TweenRunner.Add(target, duration, () => from = target.localScale, t =>
            {
                float at = t * n;
                int k = Math.Min((int)at, n - 1);
                target.localScale = from + Vector3.Lerp(points[k], points[k + 1], at - k);
            });
        }

        /// <summary>Kills the tweens of this target; with complete they first jump to their end values.</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenRunner.Kill(target, complete);
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden runner: advances every tween by Time.deltaTime in its Update.</summary>
    class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static Tweener Add(Object target, float duration, Action startup, Action<float> apply)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            var tween = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static int Kill(Object target, bool complete)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                Remove(t);
                count++;
                if (!complete || t.target == null) continue;
                t.Complete();
                if (t.Finite) Run(t.onComplete);
            }
            return count;
        }

        static void Remove(Tween t)
        {
            t.killed = true;
            tweens.Remove(t);
        }

        static void Run(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { Remove(t); continue; }
                bool done;
                try
                {
                    done = t.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (!done) continue;
                Remove(t);
                Run(t.onComplete);
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    static class ShakeOptions
    {
        static readonly System.Random random = new System.Random(7);

        /// <summary>
        /// The offsets a shake passes through: vibrato points a second (two at least), each
        /// strength times a pseudo-random value in [-1, 1] per axis, decaying to 0 at the end.
        /// </summary>
        internal static Vector3[] Points(float duration, float strength, int vibrato)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var points = new Vector3[n + 1];
            for (int k = 1; k < n; k++)
            {
                float size = strength * (1 - (float)k / n);
                points[k] = new Vector3(Next() * size, Next() * size, Next() * size);
            }
            return points;
        }

        static float Next() => (float)random.NextDouble() * 2 - 1;
    }
}
