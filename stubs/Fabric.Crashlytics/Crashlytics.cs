// Stand-in for Fabric Crashlytics (namespace Fabric.Crashlytics): Crashlytics.Log. Each message is
// recorded and written to the log. Stand-in API: Crashlytics.Logged.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        // Stand-in API: the messages logged, oldest first.
        public static readonly List<string> Logged = new List<string>();

        public static void Log(string message)
        {
            lock (Logged)
            {
                Logged.Add(message);
            }
            Debug.Log("Crashlytics.Log: " + message);
        }
    }
}
