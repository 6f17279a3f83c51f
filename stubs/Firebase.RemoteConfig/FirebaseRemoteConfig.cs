// Stand-in for Firebase Remote Config in its older static form (namespace Firebase.RemoteConfig):
// SetDefaults, GetValue, Settings, FetchAsync, Info and ActivateFetched. The project has no values on
// the console, so a fetch succeeds with nothing new and GetValue keeps returning the defaults that the
// app set (an unknown key gives an empty string). Safe to call from any thread.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Invalid,
        Throttled,
        Error
    }

    public sealed class ConfigValue
    {
        internal ConfigValue(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; private set; }
    }

    public sealed class ConfigSettings
    {
        public bool IsDeveloperMode { get; set; }
    }

    public sealed class ConfigInfo
    {
        internal ConfigInfo(LastFetchStatus status, FetchFailureReason reason, DateTime fetchTime)
        {
            LastFetchStatus = status;
            LastFetchFailureReason = reason;
            FetchTime = fetchTime;
            ThrottledEndTime = fetchTime;
        }

        public LastFetchStatus LastFetchStatus { get; private set; }

        public FetchFailureReason LastFetchFailureReason { get; private set; }

        public DateTime FetchTime { get; private set; }

        public DateTime ThrottledEndTime { get; private set; }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly object s_lock = new object();
        private static readonly Dictionary<string, string> s_defaults = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> s_active = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> s_fetched = new Dictionary<string, string>();
        private static bool s_fetchedNotActivated;
        private static ConfigInfo s_info = new ConfigInfo(LastFetchStatus.Pending, FetchFailureReason.Invalid, DateTime.MinValue);
        private static ConfigSettings s_settings = new ConfigSettings();

        public static ConfigSettings Settings
        {
            get { lock (s_lock) { return s_settings; } }
            set { lock (s_lock) { s_settings = value; } }
        }

        public static ConfigInfo Info
        {
            get { lock (s_lock) { return s_info; } }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            lock (s_lock)
            {
                s_defaults.Clear();
                foreach (KeyValuePair<string, object> entry in defaults)
                {
                    s_defaults[entry.Key] = Convert.ToString(entry.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (s_lock)
            {
                string value;
                if (s_active.TryGetValue(key, out value) || s_defaults.TryGetValue(key, out value))
                {
                    return new ConfigValue(value);
                }
                return new ConfigValue("");
            }
        }

        // The console holds no values for this project, so a successful fetch brings an empty set.
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            lock (s_lock)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    s_info = new ConfigInfo(LastFetchStatus.Failure, FetchFailureReason.Error, s_info.FetchTime);
                    return Task.FromException(new FirebaseException(1, "The fetch needs a network connection."));
                }
                s_fetched.Clear();
                s_fetchedNotActivated = true;
                s_info = new ConfigInfo(LastFetchStatus.Success, FetchFailureReason.Invalid, DateTime.UtcNow);
                return Task.CompletedTask;
            }
        }

        // Makes the last fetched values the active ones; false when there was no new fetch to activate.
        public static bool ActivateFetched()
        {
            lock (s_lock)
            {
                if (!s_fetchedNotActivated)
                {
                    return false;
                }
                s_active.Clear();
                foreach (KeyValuePair<string, string> entry in s_fetched)
                {
                    s_active[entry.Key] = entry.Value;
                }
                s_fetchedNotActivated = false;
                return true;
            }
        }
    }
}
