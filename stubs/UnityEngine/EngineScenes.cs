// Stand-in-only part of Engine: the scene table and scene loading behind UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Registered scenes are build actions. Loading one makes a SceneData and sets it active
        /// when loaded Single or when no scene is active. It then runs the build with that scene
        /// current, so the objects it creates join that scene, and their Awake and OnEnable wait
        /// until the build ends. Unloading destroys the scene's root objects and makes the first
        /// remaining scene active.
        /// </summary>
        private sealed class SceneDef
        {
            public int BuildIndex;
            public string Name;
            public Action Build;
        }

        private static readonly Dictionary<int, SceneDef> s_sceneDefs = new Dictionary<int, SceneDef>();
        internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
        internal static SceneData ActiveScene;
        private static SceneData s_ddolScene;
        private static SceneData s_building;

        /// <summary>A scene is its build action: it runs when the scene loads, and what it creates belongs to that scene.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            EnsureContext();
            s_sceneDefs[buildIndex] = new SceneDef { BuildIndex = buildIndex, Name = name, Build = build };
        }

        private static SceneData DefaultScene()
        {
            if (ActiveScene == null || !ActiveScene.m_isLoaded)
            {
                ActiveScene = LoadedScenes.Count > 0 ? LoadedScenes[0] : null;
            }
            if (ActiveScene == null)
            {
                ActiveScene = new SceneData { m_name = "Untitled", m_buildIndex = -1, m_isLoaded = true };
                LoadedScenes.Add(ActiveScene);
            }
            return ActiveScene;
        }

        private static SceneData DdolScene()
        {
            if (s_ddolScene == null)
            {
                s_ddolScene = new SceneData { m_name = "DontDestroyOnLoad", m_buildIndex = -1, m_isLoaded = true };
            }
            return s_ddolScene;
        }

        internal static List<GameObject> RootsOf(SceneData scene)
        {
            List<GameObject> roots = new List<GameObject>();
            if (scene == null)
            {
                return roots;
            }
            foreach (GameObject go in s_gameObjects)
            {
                if (!go.m_destroyed && !go.m_isAsset && go.transform.parent == null && go.m_scene == scene)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static object FindSceneDef(int buildIndex, string name)
        {
            foreach (SceneDef d in s_sceneDefs.Values)
            {
                if (name != null ? d.Name == name : d.BuildIndex == buildIndex)
                {
                    return d;
                }
            }
            if (name != null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            }
            else
            {
                Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
            }
            return null;
        }

        internal static void LoadSceneNow(object defObj, LoadSceneMode mode)
        {
            SceneDef def = defObj as SceneDef;
            if (def == null)
            {
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData d in LoadedScenes.ToArray())
                {
                    UnloadNow(d);
                }
            }
            SceneData data = new SceneData { m_name = def.Name, m_buildIndex = def.BuildIndex, m_isLoaded = true };
            LoadedScenes.Add(data);
            if (mode == LoadSceneMode.Single || ActiveScene == null || !ActiveScene.m_isLoaded)
            {
                ActiveScene = data;
            }
            Debug.Log("[Engine] scene '" + def.Name + "' (" + def.BuildIndex + ") loading, " + mode);
            RunBuild(data, def.Build);
        }

        private static void RunBuild(SceneData data, Action build)
        {
            SceneData prevScene = s_building;
            List<MonoBehaviour> prevDeferred = s_deferred;
            List<MonoBehaviour> deferred = new List<MonoBehaviour>();
            s_building = data;
            s_deferred = deferred;
            try
            {
                try
                {
                    build?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                s_deferred = prevDeferred;
                // Awake/OnEnable of the scene's objects run once all of them exist (as a scene file loads);
                // objects they create still belong to the loading scene.
                FlushDeferred(deferred);
            }
            finally
            {
                s_deferred = prevDeferred;
                s_building = prevScene;
            }
        }

        private static void UnloadNow(SceneData data)
        {
            if (data == null || !data.m_isLoaded)
            {
                return;
            }
            foreach (GameObject root in RootsOf(data))
            {
                DestroyObject(root);
            }
            data.m_isLoaded = false;
            LoadedScenes.Remove(data);
            if (ActiveScene == data)
            {
                ActiveScene = LoadedScenes.Count > 0 ? LoadedScenes[0] : null;
            }
            Debug.Log("[Engine] scene '" + data.m_name + "' (" + data.m_buildIndex + ") unloaded");
        }

        internal static AsyncOperation LoadSceneAsync(object def, LoadSceneMode mode)
        {
            if (def == null)
            {
                return null;
            }
            return Schedule(() => LoadSceneNow(def, mode));
        }

        /// <summary>
        /// Unlike Unity, which refuses to unload the last loaded scene, this schedules the unload
        /// anyway, which leaves ActiveScene null.
        /// </summary>
        internal static AsyncOperation UnloadSceneAsync(SceneData data)
        {
            if (data == null || !data.m_isLoaded)
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            return Schedule(() => UnloadNow(data));
        }
    }
}
