// Stand-in for the DOTween library (DG.Tweening): tweens, eases, loops and their hidden frame updater.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>
    /// One running tween. begin reads the start value when the tween starts (after its delay);
    /// apply sets the value for a progress s: 0 = start, 1 = end, past 1 for later incremental loops.
    /// </summary>
    public class Tween
    {
        internal readonly Object target;
        internal bool active = true;
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float delay, elapsed;
        Ease ease = Ease.OutQuad;
        int loops = 1;
        LoopType loopType;
        TweenCallback onStart, onComplete;
        bool started;

        internal Tween(Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            DOTween.Add(this);
        }

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween OnStart(TweenCallback action) { onStart = action; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>loops: -1 = endless; 0 counts as 1.</summary>
        public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }

        /// <summary>Stops the tween; complete = true first jumps to the end and runs OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            // For an endless tween (loops -1) this stub still jumps to the end of the first loop
            // and runs OnComplete, unlike DOTween, where completing a tween with infinite loops
            // has no effect.
            if (complete)
            {
                Begin();
                Finish();
            }
            active = false;
        }

        internal void Advance(float dt)
        {
            if (target == null)
            {
                active = false;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            Begin();
            float t = elapsed - delay;
            if (duration <= 0f || (loops > 0 && t >= duration * loops))
            {
                Finish();
                return;
            }
            int loop = (int)(t / duration);
            apply(Progress(loop, t / duration - loop));
        }

        void Begin()
        {
            if (started)
            {
                return;
            }
            started = true;
            begin();
            if (onStart != null)
            {
                onStart();
            }
        }

        void Finish()
        {
            active = false;
            apply(Progress(Math.Max(loops, 1) - 1, 1f));
            if (onComplete != null)
            {
                onComplete();
            }
        }

        float Progress(int loop, float frac)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                frac = 1f - frac;
            }
            float s = Evaluate(ease, frac);
            return loopType == LoopType.Incremental ? loop + s : s;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < .5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < .5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < .5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : 1f - (float)Math.Pow(2, 10 - 20 * t) / 2f;
                case Ease.InBack: return t * t * ((back + 1f) * t - back);
                case Ease.OutBack: { float u = t - 1f; return 1f + u * u * ((back + 1f) * u + back); }
                case Ease.InOutBack:
                    {
                        const float b = back * 1.525f;
                        float u = 2f * t;
                        if (u < 1f)
                        {
                            return u * u * ((b + 1f) * u - b) / 2f;
                        }
                        u -= 2f;
                        return (u * u * ((b + 1f) * u + b) + 2f) / 2f;
                    }
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenUpdater updater;

        /// <summary>Tweens still running (tests read this).</summary>
        public static int ActiveCount
        {
            get { return tweens.FindAll(t => t.active).Count; }
        }

        internal static void Add(Tween tween)
        {
            // A destroyed updater means the world was reset: the old tweens go with it.
            if (updater == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                updater = go.AddComponent<DOTweenUpdater>();
                Object.DontDestroyOnLoad(go);
            }
            tweens.Add(tween);
        }

        /// <summary>Kills every tween of target; returns how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                // Matches by target reference only; DOTween also kills tweens whose id equals the
                // argument, but tweens here carry no id.
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Step(float dt)
        {
            // Tweens added during this pass start on the next one.
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = tweens[i];
                if (!t.active)
                {
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogError("DOTween: " + e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    /// <summary>The hidden kept-alive object whose Update advances all tweens in scaled time.</summary>
    public sealed class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
