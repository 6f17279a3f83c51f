// Stand-in for UnityEngine.SystemInfo: deviceUniqueIdentifier is a stable id kept in PlayerPrefs.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private const string KEY = "__deviceUniqueIdentifier";

        public static string deviceUniqueIdentifier
        {
            get
            {
                // Deleting PlayerPrefs yields a new id here, unlike Unity's device-derived one.
                if (!PlayerPrefs.HasKey(KEY))
                {
                    PlayerPrefs.SetString(KEY, Guid.NewGuid().ToString("N"));
                    PlayerPrefs.Save();
                }
                return PlayerPrefs.GetString(KEY);
            }
        }
    }
}
