// Stand-in for the UniAndroidPermission plugin (namespace Plugins.UniAndroidPermission): IsPermitted and
// RequestPermission for an Android runtime permission. The stand-in user allows every request: the
// permission is then granted for the rest of the run and onAllow is called at once. Every call is
// recorded and logged. Stand-in API: UniAndroidPermission.Calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Plugins.UniAndroidPermission
{
    public enum AndroidPermission
    {
        READ_EXTERNAL_STORAGE
    }

    public static class UniAndroidPermission
    {
        // Stand-in API: the calls made, oldest first: method name and permission.
        public static readonly List<(string Method, AndroidPermission Permission)> Calls =
            new List<(string Method, AndroidPermission Permission)>();

        private static readonly HashSet<AndroidPermission> s_granted = new HashSet<AndroidPermission>();

        public static bool IsPermitted(AndroidPermission permission)
        {
            Record("IsPermitted", permission);
            return s_granted.Contains(permission);
        }

        public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
        {
            Record("RequestPermission", permission);
            s_granted.Add(permission);
            if (onAllow != null)
            {
                onAllow();
            }
        }

        private static void Record(string method, AndroidPermission permission)
        {
            lock (Calls)
            {
                Calls.Add((method, permission));
            }
            Debug.Log("UniAndroidPermission." + method + "(android.permission." + permission + ")");
        }
    }
}
