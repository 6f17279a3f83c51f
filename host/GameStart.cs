using Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Host
{
    /// <summary>
    /// Does Unity's part at start and at quit: the project context (SettingsInstaller and
    /// ToolsInstaller), the server URL, the first scene, the application messages.
    /// </summary>
    public static class GameStart
    {
        public static ProjectContext CreateProjectContext()
        {
            var projectContext = new GameObject("ProjectContext");
            var context = projectContext.AddComponent<ProjectContext>();
            context.ScriptableObjectInstallers.Add(ScriptableObject.CreateInstance<SettingsInstaller>());
            Engine.Fill(projectContext.AddComponent<ToolsInstaller>());
            return context;
        }

        /// <summary>Loads scene 0 and runs the first frame, after which the app has focus.</summary>
        public static void Boot(string persistentDataPath, string serverUrl)
        {
            Engine.PersistentDataPath = persistentDataPath;
            ServerConnector.OverrideServerUrl = serverUrl;
            SceneTable.Register();
            SceneManager.LoadScene(0);
            Engine.Frame();
            Engine.SendApplicationFocus(true);
        }

        /// <summary>
        /// The app goes to the background and quits; then its objects go, the scenes' first (their
        /// contexts dispose) and the project context last.
        /// </summary>
        public static void Quit()
        {
            Engine.SendApplicationPause(true);
            Engine.SendApplicationQuit();
            for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
            {
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                {
                    Object.Destroy(root);
                }
            }
            // The project context goes last; the player writes PlayerPrefs as it shuts down, after
            // the contexts' Dispose (AppData keeps its values there).
            Object.Destroy(ProjectContext.Instance.gameObject);
            PlayerPrefs.Save();
            Engine.Reset();
        }
    }
}
