// Stand-in for DG.Tweening.Tween and Tweener (DOTween): a value tween run by the engine's frame loop; onComplete when it ends.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear = 1,
        OutQuad = 6
    }

    public abstract class Tween
    {
        /// <summary>
        /// Called once when the tween reaches its end value.
        /// </summary>
        public TweenCallback onComplete;

        internal float m_Duration;
        internal float m_Elapsed;
        internal bool m_Started;
        internal bool m_Killed;
        internal bool m_Completed;
        internal Ease m_Ease = Ease.OutQuad;
        internal UnityEngine.Object m_Target;

        internal abstract void Capture();

        internal abstract void Apply(float t);

        /// <summary>
        /// One update of deltaTime seconds; false once the tween is over.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            if (m_Killed || m_Completed)
            {
                return false;
            }
            if ((object)m_Target != null && m_Target == null)
            {
                // The target was destroyed: the tween dies quietly, as in DOTween's safe mode.
                m_Killed = true;
                return false;
            }
            if (!m_Started)
            {
                m_Started = true;
                Capture();
            }
            m_Elapsed += deltaTime;
            if (m_Elapsed >= m_Duration)
            {
                Apply(1f);
                Finish();
                return false;
            }
            float t = m_Duration <= 0f ? 1f : m_Elapsed / m_Duration;
            Apply(m_Ease == Ease.Linear ? t : -t * (t - 2f));
            return true;
        }

        private void Finish()
        {
            m_Completed = true;
            TweenCallback callback = onComplete;
            if (callback != null)
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                }
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>
    /// Tweens a value from what the getter reads at the first update to the end value, eased
    /// OutQuad (DOTween's default).
    /// </summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> m_Getter;
        private readonly Action<T> m_Setter;
        private readonly Func<T, T, float, T> m_Lerp;
        private readonly T m_End;
        private T m_Start;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            m_Duration = duration;
            m_Lerp = lerp;
        }

        internal override void Capture()
        {
            m_Start = m_Getter();
        }

        internal override void Apply(float t)
        {
            m_Setter(t >= 1f ? m_End : m_Lerp(m_Start, m_End, t));
        }
    }

    /// <summary>
    /// Runs every live tween once per frame (after LateUpdate) by Time.deltaTime.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.TweenPhase += Update;
            EngineLoop.ResetHooks += Reset;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            s_Tweens.Add(tween);
            return tween;
        }

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                tween.Advance(deltaTime);
            }
            s_Tweens.RemoveAll(t => t.m_Killed || t.m_Completed);
        }

        private static void Reset()
        {
            s_Tweens.Clear();
        }
    }
}
