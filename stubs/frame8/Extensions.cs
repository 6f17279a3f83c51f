// Stand-in for frame8.Logic.Misc.Other.Extensions: GetComponentAtPath (a slash-separated path of
// child names below a transform; an empty path is the transform itself) and Color.FromHex.
using System.Globalization;
using UnityEngine;

namespace frame8.Logic.Misc.Other.Extensions
{
    public static class TransformExtensions
    {
        public static T GetComponentAtPath<T>(this Transform transform, string path, out T foundComponent) where T : Component
        {
            Transform t = string.IsNullOrEmpty(path) ? transform : transform.Find(path);
            foundComponent = t == null ? null : t.GetComponent<T>();
            return foundComponent;
        }
    }

    public static class ColorExtensions
    {
        // "#rrggbb" or "#rrggbbaa" (the '#' is optional).
        public static Color FromHex(this Color color, string hex)
        {
            string h = hex.TrimStart('#');
            float r = int.Parse(h.Substring(0, 2), NumberStyles.HexNumber) / 255f;
            float g = int.Parse(h.Substring(2, 2), NumberStyles.HexNumber) / 255f;
            float b = int.Parse(h.Substring(4, 2), NumberStyles.HexNumber) / 255f;
            float a = h.Length >= 8 ? int.Parse(h.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(r, g, b, a);
        }
    }
}
