// Stand-in for Firebase Analytics (namespace Firebase.Analytics): FirebaseAnalytics.LogEvent and
// Parameter. Each event is recorded (name and parameters, in order) and written to the log.
// Stand-in API: FirebaseAnalytics.LoggedEvents.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        internal string Name { get; private set; }

        internal string Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        // Stand-in API: every event logged, oldest first. Lock the list while reading it from a test.
        public static readonly List<(string Name, Dictionary<string, string> Parameters)> LoggedEvents =
            new List<(string Name, Dictionary<string, string> Parameters)>();

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var values = new Dictionary<string, string>();
            foreach (Parameter parameter in parameters)
            {
                values[parameter.Name] = parameter.Value;
            }
            lock (LoggedEvents)
            {
                LoggedEvents.Add((name, values));
            }
            Debug.Log("FirebaseAnalytics: " + name + (values.Count == 0 ? "" :
                " {" + string.Join(", ", values.Select(entry => entry.Key + "=" + entry.Value)) + "}"));
        }
    }
}
