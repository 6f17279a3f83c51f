// Stand-in for UnityEngine.PlayerPrefs: values cached in memory and kept in
// <persistentDataPath>/playerprefs.json, written by Save() and at application quit (as Unity does).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object s_lock = new object();
        private static Store s_store;

        internal static string FilePath
        {
            get { return Path.Combine(Engine.PersistentDataPath, "playerprefs.json"); }
        }

        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    string path = FilePath;
                    s_store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
                }
                return s_store;
            }
        }

        internal static void ClearCache()
        {
            lock (s_lock)
            {
                s_store = null;
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_lock)
            {
                return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
            }
        }

        /// <summary>
        /// Private in this stub, unlike Unity, where PlayerPrefs.DeleteKey is public; SetInt and
        /// SetString call it here so that a key is held in only one of the two dictionaries.
        /// </summary>
        private static void DeleteKey(string key)
        {
            lock (s_lock)
            {
                Data.ints.Remove(key);
                Data.strings.Remove(key);
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (s_lock)
            {
                DeleteKey(key);
                Data.ints[key] = value;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_lock)
            {
                return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_lock)
            {
                DeleteKey(key);
                Data.strings[key] = value;
            }
        }

        public static string GetString(string key)
        {
            lock (s_lock)
            {
                return Data.strings.TryGetValue(key, out string v) ? v : "";
            }
        }

        public static void Save()
        {
            lock (s_lock)
            {
                if (s_store == null)
                {
                    return;
                }
                Directory.CreateDirectory(Engine.PersistentDataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_store, Formatting.Indented));
            }
        }
    }
}
