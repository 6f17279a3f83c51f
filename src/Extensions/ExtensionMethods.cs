using System;
using System.Collections.Generic;
using System.Linq;
using Models;

namespace Extensions
{
    /// <summary>
    /// Small helpers used across the game: null-safe delegate calls, list picks and reorders,
    /// text and URL helpers, and grid positions of server words.
    /// </summary>
    public static class ExtensionMethods
    {
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
                action();
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
                action(arg);
        }

        /// <summary>
        /// A random element, or the default value for an empty list.
        /// </summary>
        public static T GetRandomVlue<T>(this IList<T> list)
        {
            if (list == null || list.Count == 0)
                return default(T);
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Fisher-Yates shuffle in place.
        /// </summary>
        public static void Shuffle<T>(this Random rng, IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = rng.Next(i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        /// <summary>
        /// Element i of the result is element order[i] of the source.
        /// </summary>
        public static IEnumerable<T> OrderBySequence<T>(this IEnumerable<T> source, IEnumerable<int> order)
        {
            var list = source.ToList();
            return order.Select(i => list[i]);
        }

        public static string FirstCharToUpper(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// Query parameters of the URI; a repeated key keeps its last value.
        /// </summary>
        public static Dictionary<string, string> ParseQueryString(this Uri uri)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in uri.Query.TrimStart('?').Split(new[] {'&'}, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = pair.IndexOf('=');
                var key = index < 0 ? pair : pair.Substring(0, index);
                var value = index < 0 ? string.Empty : pair.Substring(index + 1);
                result[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }

            return result;
        }

        /// <summary>
        /// Row-major cell indexes of the word: it starts at row Position.Y, column Position.X and
        /// runs right when horizontal, down otherwise.
        /// </summary>
        public static IEnumerable<int> ConvertPositions(this WordModel word, int sizeX, bool horizontal)
        {
            var start = word.Position.Y * sizeX + word.Position.X;
            var step = horizontal ? 1 : sizeX;
            return Enumerable.Range(0, word.Word.Length).Select(i => start + i * step);
        }
    }
}
