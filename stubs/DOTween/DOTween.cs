// Stand-in for DOTween's static class and its engine hook: every running top-level tween is advanced
// by Time.deltaTime in the Update of a hidden DontDestroyOnLoad MonoBehaviour, created with the first
// tween (and again after the engine was reset). A tween whose target object was destroyed is dropped
// without callbacks (DOTween's safe mode).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();
        private static DOTweenRunner s_runner;

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            if (s_runner == null)
            {
                // A runner that existed and is gone means the engine was reset: its tweens are stale.
                s_tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                s_runner = go.AddComponent<DOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }

            s_tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            s_tweens.Remove(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (tween.m_killed || tween.m_parent != null)
                {
                    continue;
                }

                if (tween.TargetDestroyed)
                {
                    tween.m_killed = true;
                    Remove(tween);
                    continue;
                }

                tween.AdvanceTo(tween.m_elapsed + deltaTime);
                if (tween.m_completed)
                {
                    tween.m_killed = true;
                    Remove(tween);
                }
            }
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
