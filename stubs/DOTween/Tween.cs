// Stand-in for DOTween's Tween/Tweener, TweenCallback and Ease (DG.Tweening): a tween moves one
// value of a target from its value at start to an end value over a duration, advanced each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five of DOTween's Ease values exist here, and Evaluate treats Unset like OutQuad.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public abstract class Tween
    {
        internal object m_target;
        internal float m_duration, m_delay, m_elapsed;
        internal Ease m_ease = Ease.OutQuad;
        internal TweenCallback m_on_complete;
        internal bool m_started, m_killed;

        internal abstract bool TargetGone { get; }
        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>Advances by dt seconds; returns false once the tween is done or killed.</summary>
        internal bool Step(float dt)
        {
            if (m_killed || TargetGone) return false;
            m_elapsed += dt;
            if (m_elapsed < m_delay) return true;
            if (!m_started) { m_started = true; Begin(); }
            float t = m_duration <= 0 ? 1 : Math.Min(1f, (m_elapsed - m_delay) / m_duration);
            Apply(Evaluate(m_ease, t));
            if (t < 1) return true;
            m_killed = true;
            if (m_on_complete != null) m_on_complete();
            return false;
        }
    }

    public class Tweener : Tween
    {
        Func<Vector3> m_getter;
        Action<Vector3> m_setter;
        Vector3 m_from, m_to;
        bool m_snapping;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration, bool snapping)
        {
            m_target = target; m_getter = getter; m_setter = setter; m_to = to; m_duration = duration; m_snapping = snapping;
            TweenRunner.Add(this);
        }

        internal override bool TargetGone { get { return (UnityEngine.Object)m_target == null; } }
        internal override void Begin() { m_from = m_getter(); }
        internal override void Apply(float t)
        {
            Vector3 v = m_from + (m_to - m_from) * t;
            if (m_snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            m_setter(v);
        }

        public Tweener SetEase(Ease ease) { m_ease = ease; return this; }
        public Tweener SetDelay(float delay) { m_delay = delay; return this; }
        public Tweener OnComplete(TweenCallback action) { m_on_complete = action; return this; }
    }

    /// <summary>Hidden component, created on first use, whose Update advances the live tweens.</summary>
    public class TweenRunner : MonoBehaviour
    {
        static TweenRunner s_runner;
        static List<Tween> s_tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            // The runner object is not marked DontDestroyOnLoad in this stub, unlike DOTween's own
            // [DOTween] object, which survives scene loads.
            if (s_runner == null) s_runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            s_tweens.Add(tween);
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween tween in s_tweens)
                if (!tween.m_killed && tween.m_target == target) { tween.m_killed = true; n++; }
            return n;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in s_tweens.ToArray())
                if (!tween.Step(dt)) s_tweens.Remove(tween);
        }
    }
}
