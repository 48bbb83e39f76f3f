// Stand-in for DOTween's tween types (Tween, Tweener, TweenerCore), its enums and the DOTween.To
// entry points. Tweens run over game time: a manager ticks them once a frame from EngineLoop.PostUpdate
// with Time.deltaTime and drops them all on EngineLoop.OnReset. A tween whose target object has been
// destroyed is killed quietly.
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
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Unset, Linear, OutSine, OutQuad, OutQuart, InCirc, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D, Sideways2D }

    public abstract class Tween
    {
        const float Epsilon = 1e-4f;
        internal object m_target;
        internal float m_duration;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal Func<float, float> m_curve;
        internal TweenCallback m_onComplete, m_onUpdate;
        internal TweenCallback<int> m_onWaypointChange;
        internal bool m_complete, m_killed;
        float m_time;
        /// <summary>Reads the start values when the tween starts, and gives what sets the eased progress.</summary>
        Func<Action<float>> m_begin;
        Action<float> m_apply;

        internal void Init(object target, float duration, Func<Action<float>> begin)
        {
            m_target = target;
            m_duration = duration;
            m_begin = begin;
            TweenManager.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (m_killed) return;
            if (complete) Complete();
            m_killed = true;
        }

        public bool IsComplete() => m_complete;

        /// <summary>Goes to the end of the last loop and fires OnComplete (infinite loops are left alone).</summary>
        internal void Complete()
        {
            if (m_killed || m_loops < 0) return;
            Goto(float.MaxValue);
        }

        internal void Step(float deltaTime)
        {
            if (m_target is UnityEngine.Object o && !o)
            {
                m_killed = true;
                return;
            }
            Goto(m_time + deltaTime);
        }

        void Goto(float time)
        {
            if (m_apply == null) m_apply = m_begin();
            m_time = time;
            // The tolerance keeps a 1 s tween to 60 frames despite the float sum of frame times.
            bool end = m_duration <= 0f || (m_loops >= 0 && time + Epsilon >= m_duration * m_loops);
            int loop;
            float p;
            if (end)
            {
                loop = Math.Max(m_loops - 1, 0);
                p = 1f;
            }
            else
            {
                loop = (int)((time + Epsilon) / m_duration);
                p = Math.Max(0f, (time - loop * m_duration) / m_duration);
            }
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            m_apply(m_curve != null ? m_curve(p) : Easing.Evaluate(m_ease, p));
            m_onUpdate?.Invoke();
            if (!end) return;
            m_complete = true;
            m_killed = true;
            m_onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Tweener() { }
    }

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        internal TweenerCore() { }
    }

    static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuart: return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>Ticks the running tweens once a frame, in the order they were made.</summary>
    static class TweenManager
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        /// <summary>
        /// Shakes draw from this generator with a fixed seed, and it is reseeded on reset, so their
        /// directions repeat from run to run. DOTween draws from Unity's random source instead.
        /// </summary>
        internal static System.Random s_random = new System.Random(1);

        static TweenManager()
        {
            EngineLoop.PostUpdate += Update;
            EngineLoop.OnReset += () => { s_tweens.Clear(); s_random = new System.Random(1); };
        }

        internal static void Add(Tween t) { s_tweens.Add(t); }

        internal static IEnumerable<Tween> Running(object target)
        {
            foreach (Tween t in s_tweens.ToArray())
                if (!t.m_killed && ReferenceEquals(t.m_target, target)) yield return t;
        }

        static void Update()
        {
            // Every tween here advances by scaled Time.deltaTime. DOTween can instead run a tween
            // on unscaled time when SetUpdate asks for it.
            float dt = Time.deltaTime;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.m_killed) continue;
                try { t.Step(dt); }
                catch (Exception e)
                {
                    t.m_killed = true;
                    EngineLoop.ReportException(e);
                }
            }
            s_tweens.RemoveAll(t => t.m_killed);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(new Tweener(), null, duration, () =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            });

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Make(new Tweener(), null, duration, () =>
            {
                int start = getter();
                return p => setter((int)Math.Round(start + (endValue - start) * (double)p));
            });

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Make(new Tweener(), null, duration, () =>
            {
                float start = getter().a;
                return p =>
                {
                    Color c = getter();
                    c.a = start + (endValue - start) * p;
                    setter(c);
                };
            });

        internal static T Make<T>(T t, object target, float duration, Func<Action<float>> begin) where T : Tween
        {
            t.Init(target, duration, begin);
            return t;
        }
    }
}
