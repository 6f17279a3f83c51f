// Stand-in for UnityEngine.SceneManagement: Scene, SceneManager, LoadSceneMode. A scene is its build action
// registered with Engine.RegisterScene (it stands for the scene file).
using System;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        private static int s_nextHandle;
        internal readonly int m_handle = ++s_nextHandle;
        internal string m_name;
        internal int m_buildIndex;
        internal bool m_isLoaded;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data)
        {
            m_data = data;
        }

        public string name
        {
            get { return m_data == null ? null : m_data.m_name; }
        }

        public bool isLoaded
        {
            get { return m_data != null && m_data.m_isLoaded; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.RootsOf(m_data).ToArray();
        }

        public bool Equals(Scene other)
        {
            return m_data == other.m_data;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene s && Equals(s);
        }

        public override int GetHashCode()
        {
            return m_data == null ? 0 : m_data.m_handle;
        }
    }

    public static class SceneManager
    {
        public static int sceneCount
        {
            get { return Engine.LoadedScenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Engine.LoadedScenes[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveScene);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData d in Engine.LoadedScenes)
            {
                if (d.m_buildIndex == buildIndex)
                {
                    return new Scene(d);
                }
            }
            return new Scene(null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadSceneNow(Engine.FindSceneDef(sceneBuildIndex, null), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Engine.LoadSceneAsync(Engine.FindSceneDef(sceneBuildIndex, null), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.LoadSceneAsync(Engine.FindSceneDef(-1, sceneName), mode);
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return Engine.UnloadSceneAsync(scene.m_data);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Engine.UnloadSceneAsync(Engine.LoadedScenes.Find(d => d.m_name == sceneName));
        }
    }
}
