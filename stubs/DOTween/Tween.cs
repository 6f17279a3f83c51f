// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence, TweenCallback, Ease, LoopType.
// Tweens run on the engine clock (see DOTween.cs): a tween reads its start value when it starts
// (after its delay), sets its end value when it finishes, and raises OnStart, OnUpdate and OnComplete.
// Kill(true) snaps to the end (with callbacks); Kill() stops where it is. Loops of -1 run until killed.
// Yoyo loops alternate direction on single tweens; a looping Sequence restarts each pass.
// Eases other than the quadratic ones run linearly.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal float m_delay;
        internal float m_duration;
        internal int m_loops = 1;
        internal LoopType m_loopType = LoopType.Restart;
        internal Ease m_ease = Ease.OutQuad;
        internal TweenCallback m_onStart;
        internal TweenCallback m_onUpdate;
        internal TweenCallback m_onComplete;
        internal Sequence m_parent;
        internal UnityEngine.Object m_target;
        internal float m_elapsed;
        internal bool m_started;
        internal bool m_completed;
        internal bool m_killed;

        internal float FullDuration
        {
            get { return m_loops < 0 ? float.PositiveInfinity : m_duration * m_loops; }
        }

        internal float Span
        {
            get { return m_delay + FullDuration; }
        }

        internal bool TargetDestroyed
        {
            get { return !ReferenceEquals(m_target, null) && m_target == null; }
        }

        // Brings the tween to `elapsed` seconds after it was placed (its delay included): start-up,
        // values, callbacks and completion.
        internal void AdvanceTo(float elapsed, bool toEnd = false)
        {
            if (m_completed)
            {
                return;
            }

            m_elapsed = elapsed;
            if (elapsed < m_delay && !toEnd)
            {
                return;
            }

            if (!m_started)
            {
                m_started = true;
                Startup();
                Fire(m_onStart);
            }

            float t = elapsed - m_delay;
            bool done = m_loops >= 0 && (toEnd || t >= FullDuration);
            if (done)
            {
                t = FullDuration;
            }

            GotoTime(t, done);
            Fire(m_onUpdate);

            if (done)
            {
                m_completed = true;
                Fire(m_onComplete);
            }
        }

        internal void Complete()
        {
            if (!m_completed && m_loops >= 0)
            {
                AdvanceTo(Span, true);
            }
        }

        // Rewinds the completion state so a looping parent can play this tween again; start values
        // taken at start-up are kept, and OnStart does not fire again.
        internal void ResetForLoop()
        {
            m_completed = false;
            m_elapsed = 0f;
        }

        private void GotoTime(float t, bool done)
        {
            int loop;
            float p;
            if (done || m_duration <= 0f)
            {
                loop = m_loops < 0 ? 0 : Math.Max(0, m_loops - 1);
                p = 1f;
            }
            else
            {
                loop = (int)(t / m_duration);
                p = (t - loop * m_duration) / m_duration;
            }

            ApplyLoop(loop, p, done || (m_duration <= 0f && m_loops >= 0));
        }

        internal abstract void Startup();

        // p is the position inside loop number `loop`, from 0 to 1; atEnd is true on the final step.
        internal abstract void ApplyLoop(int loop, float p, bool atEnd);

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("DOTween callback error: " + e);
            }
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return p * p;
                case Ease.OutQuad:
                    return -p * (p - 2f);
                case Ease.InOutQuad:
                    return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
                default:
                    return p;
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action m_capture;
        private readonly Action<float> m_apply;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply)
        {
            m_target = target;
            m_duration = duration;
            m_capture = capture;
            m_apply = apply;
        }

        internal override void Startup()
        {
            if (!TargetDestroyed)
            {
                m_capture();
            }
        }

        internal override void ApplyLoop(int loop, float p, bool atEnd)
        {
            if (TargetDestroyed)
            {
                return;
            }

            bool backward = m_loopType == LoopType.Yoyo && loop % 2 == 1;
            float position = backward ? 1f - p : p;
            float eased = position >= 1f ? 1f : position <= 0f ? 0f : Evaluate(m_ease, position);
            m_apply(eased);
        }
    }

    public sealed class Sequence : Tween
    {
        private struct Item
        {
            public float At;
            public Tween Tween;
        }

        private readonly List<Item> m_items = new List<Item>();
        private float m_lastAt;
        private int m_loopPlaying;

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        internal void Place(float at, Tween tween)
        {
            DOTween.Remove(tween);
            tween.m_parent = this;
            m_items.Add(new Item { At = at, Tween = tween });
            m_lastAt = at;
            m_duration = Math.Max(m_duration, at + tween.Span);
        }

        internal void DoAppend(Tween tween)
        {
            Place(m_duration, tween);
        }

        internal void DoJoin(Tween tween)
        {
            Place(m_lastAt, tween);
        }

        internal void DoAppendInterval(float interval)
        {
            m_lastAt = m_duration;
            m_duration += interval;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyLoop(int loop, float p, bool atEnd)
        {
            while (m_loopPlaying < loop)
            {
                foreach (Item item in m_items.ToArray())
                {
                    item.Tween.Complete();
                }

                foreach (Item item in m_items.ToArray())
                {
                    item.Tween.ResetForLoop();
                }

                m_loopPlaying++;
            }

            float time = p * m_duration;
            foreach (Item item in m_items.ToArray())
            {
                if (atEnd)
                {
                    item.Tween.Complete();
                }
                else if (time >= item.At)
                {
                    item.Tween.AdvanceTo(time - item.At);
                }
            }
        }
    }
}
