// Stand-in for I2 Localization's LocalizationManager: GetTranslation(term) reads the term's text from
// the terms file the project ships, Resources/I2Terms.json ({"term": "text"}, read from
// Engine.ResourcesPath). An unknown term comes back as itself.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private const string TermsFile = "I2Terms.json";

        private static readonly object s_lock = new object();
        private static Dictionary<string, string> s_terms;
        private static string s_loadedFrom;

        public static string GetTranslation(string Term)
        {
            Dictionary<string, string> terms = Terms();
            return Term != null && terms.TryGetValue(Term, out string text) ? text : Term;
        }

        private static Dictionary<string, string> Terms()
        {
            string path = Path.Combine(Engine.ResourcesPath, TermsFile);
            lock (s_lock)
            {
                if (s_terms == null || s_loadedFrom != path)
                {
                    s_loadedFrom = path;
                    s_terms = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }

                return s_terms;
            }
        }
    }
}
