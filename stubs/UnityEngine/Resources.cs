// Stand-in for UnityEngine.Resources: assets are JSON files under Engine.ResourcesPath
// (<path>.json). See /work/notes/engine-api.md for the asset and prefab formats.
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
