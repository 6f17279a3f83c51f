// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB.Init, FB.IsInitialized,
// FB.ActivateApp and FB.LogAppEvent. Init completes at once and calls its callback; every call is
// recorded and written to the log. Stand-in API: FB.Calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        // Stand-in API: the calls made, oldest first: method name and arguments.
        public static readonly List<(string Method, object[] Args)> Calls = new List<(string Method, object[] Args)>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            Record("Init");
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Record("ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Record("LogAppEvent", logEvent, valueToSum,
                parameters == null ? null : new Dictionary<string, object>(parameters));
        }

        private static void Record(string method, params object[] args)
        {
            lock (Calls)
            {
                Calls.Add((method, args));
            }
            Debug.Log("FB." + method + "(" + string.Join(", ", args.Select(Describe)) + ")");
        }

        private static string Describe(object arg)
        {
            var dictionary = arg as Dictionary<string, object>;
            if (dictionary != null)
            {
                return "{" + string.Join(", ", dictionary.Select(entry => entry.Key + "=" + entry.Value)) + "}";
            }
            return arg == null ? "null" : arg.ToString();
        }
    }
}
