// Stand-in for DOTween (DG.Tweening): the tween core, DOTween.To and the tween settings the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    /// <summary>Easing curves. OutQuad is what a tween uses when no ease is set (DOTween's default).</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutCirc,
        InOutCirc
    }

    /// <summary>
    /// FastBeyond360 turns by the full difference (0 to -360 is one whole turn).
    /// </summary>
    public enum RotateMode
    {
        FastBeyond360
    }

    /// <summary>
    /// A running animation. It starts playing as soon as it is created and is advanced each frame by
    /// Time.deltaTime; its start value is read on its first step. After its last loop it sets the end
    /// value, is removed and calls OnComplete. A tween whose target was destroyed is dropped silently.
    /// </summary>
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal Ease easeType = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool isPlaying = true;
        internal bool started;
        internal bool active = true;
        internal float elapsed;

        internal abstract void Startup();

        internal abstract void Apply(float easedPosition);

        // Returns false once the tween is finished or dropped.
        internal bool Step(float dt)
        {
            if (!active) return false;
            if (!isPlaying) return true;
            if (!ReferenceEquals(target, null) && !target)
            {
                active = false;
                return false;
            }
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                elapsed += dt;
                bool done = loops >= 0 && elapsed >= duration * loops;
                if (done || duration <= 0f)
                {
                    Apply(DOTween.Evaluate(easeType, 1f));
                }
                else
                {
                    float pos = elapsed % duration;
                    Apply(DOTween.Evaluate(easeType, pos / duration));
                }
                if (!done) return true;
            }
            catch (Exception e)
            {
                // Like DOTween's safe mode: a tween whose target went away is killed, not thrown.
                active = false;
                Debug.LogWarning("DOTween: a tween was killed after an error while updating it > " + e.Message);
                return false;
            }
            active = false;
            TweenCallback callback = onComplete;
            if (callback != null)
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: an error in a callback is logged, not thrown.
                    Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e + "\n");
                }
            }
            return false;
        }
    }

    /// <summary>A tween that animates one value from its start to an end value.</summary>
    public abstract class Tweener : Tween
    {
    }

    // The tween that runs a value of type T through a getter, a lerp and a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getStart;
        private readonly Func<T, T> endFromStart;
        private readonly Func<T, T, float, T> lerp;
        private readonly Action<T> setter;
        private T start;
        private T end;

        internal ValueTweener(Func<T> getStart, Func<T, T> endFromStart, Func<T, T, float, T> lerp, Action<T> setter)
        {
            this.getStart = getStart;
            this.endFromStart = endFromStart;
            this.lerp = lerp;
            this.setter = setter;
        }

        internal override void Startup()
        {
            start = getStart();
            end = endFromStart(start);
        }

        internal override void Apply(float easedPosition)
        {
            setter(lerp(start, end, easedPosition));
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenRunner runner;

        /// <summary>Tweens a float from the getter's value to endValue, writing it through the setter.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new ValueTweener<float>(() => getter(), s => endValue, (a, b, e) => a + (b - a) * e, v => setter(v));
            return Add(t, duration, null);
        }

        internal static Tweener Add(Tween t, float duration, UnityEngine.Object target)
        {
            EnsureRunner();
            t.duration = duration;
            t.target = target;
            tweens.Add(t);
            return (Tweener)t;
        }

        internal static void Kill(UnityEngine.Object target)
        {
            foreach (Tween t in tweens)
            {
                if (ReferenceEquals(t.target, target)) t.active = false;
            }
        }

        private static void EnsureRunner()
        {
            if (runner) return;
            // The engine was reset (or this is the first tween): tweens of the old world are dropped.
            if (!ReferenceEquals(runner, null)) tweens.Clear();
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenRunner>();
        }

        internal static void Update(float dt)
        {
            if (tweens.Count == 0) return;
            // Tweens made during this step (e.g. in OnComplete) start on the next frame.
            Tween[] snapshot = tweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.Step(dt)) tweens.Remove(t);
            }
        }

        // Penner's easing equations, t in [0, 1].
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.OutCirc:
                    t -= 1f;
                    return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    t *= 2f;
                    if (t < 1f) return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    t -= 2f;
                    return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
                default:
                    return t;
            }
        }
    }

    // The hidden object whose Update advances every live tween by the frame's Time.deltaTime.
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        /// <summary>Total number of cycles (-1 = forever), each restarting from the start value. No effect once started.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (!t.started) t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            return t;
        }

        /// <summary>Sets (replaces) the callback called when the tween completes its last loop.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Plays the tween; harmless on a tween that is already playing or finished.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active) t.isPlaying = true;
            return t;
        }
    }
}
