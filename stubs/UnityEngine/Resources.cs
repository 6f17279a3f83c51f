// Stand-in for UnityEngine.Resources: assets are JSON files under Engine.ResourcesPath
// (<path>.json): a ScriptableObject's serialized fields, or a prefab (name, tag, components, field
// values, children). A component asked for with no file is a blank object carrying it; art is blank.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return (T)Engine.LoadResource(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.LoadResource(path, systemTypeInstance);
        }
    }
}
