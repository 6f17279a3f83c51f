// Stand-in for DOTween's shortcut extensions: Transform (DOMove, DOScale, DOShakePosition,
// DOShakeRotation) and UI Graphic (DOColor, DOFade; also reached by Image and TextMeshProUGUI).
// Shakes wobble around the start value and end exactly on it.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// The randomness argument is never read, so each shake follows a fixed curve, unlike DOTween,
    /// which uses it to vary the shake direction.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return Create(target, duration, () => start = target.position, e =>
            {
                Vector3 v = Vector3.LerpUnclamped(start, endValue, e);
                target.position = snapping ? new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z)) : v;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.one;
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return Create(target, duration, () => start = target.localScale,
                e => target.localScale = Vector3.LerpUnclamped(start, end, e));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            return Create(target, duration, () => start = target.localPosition, e =>
            {
                float amount = Shake(e, strength, vibrato, fadeOut);
                // Position shakes stay in the XY plane and leave z as it was, while DOTween's
                // float-strength shake moves all three axes.
                float angle = Shake(e, Mathf.PI, vibrato + 1, false);
                target.localPosition = start + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * amount;
            });
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
        {
            Quaternion start = Quaternion.identity;
            // Only z rotation shakes here, while DOTween shakes all three axes when given a float
            // strength.
            return Create(target, duration, () => start = target.localRotation,
                e => target.localRotation = start * Quaternion.Euler(0f, 0f, Shake(e, strength, vibrato, fadeOut)));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = Color.white;
            return Create(target, duration, () => start = target.color, e => target.color = LerpColor(start, endValue, e));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 1f;
            return Create(target, duration, () => start = target.color.a, e =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * e;
                target.color = c;
            });
        }

        private static Tweener Create(Object target, float duration, System.Action capture, System.Action<float> apply)
        {
            Tweener tweener = new Tweener(target, duration, capture, apply);
            DOTween.Add(tweener);
            return tweener;
        }

        private static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // A swing of `vibrato` half-waves whose size fades to nothing (or stays, without fadeOut);
        // 0 at both ends of the tween.
        private static float Shake(float e, float strength, int vibrato, bool fadeOut)
        {
            if (e <= 0f || e >= 1f)
            {
                return 0f;
            }

            float size = fadeOut ? strength * (1f - e) : strength;
            return size * Mathf.Sin(e * Mathf.PI * Mathf.Max(1, vibrato));
        }
    }
}
