/*
 * Tracks open scene controllers in a stack and loads or unloads the matching Unity scenes
 * additively, so several scenes can be loaded at once. A controller is pushed with
 * AddSceneControllerFromContainer, which also fires its create and open callbacks. DestroyScene
 * pops the top controller, unloads its scene by build index and reopens the controller below it.
 * The ProjectScenes values double as build indices, both when loading and when reading a
 * controller's scene id. Start must run before LoadScene, because it supplies the event system
 * that loading switches off.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Enums;
using Interfaces;
using Plugins.AsyncAwaitUtil.Source;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

namespace UI.Managers
{
    public class AppSceneManager : IInitializable
    {
        private EventSystem _eventSystem;
        /// <summary>
        /// The top of the stack is the current scene; lower entries are scenes still loaded
        /// underneath it.
        /// </summary>
        private Stack<IBaseSceneController> _scenesControllers = new Stack<IBaseSceneController>();


        /// <summary>
        /// Not a Unity callback here, since the class is not a MonoBehaviour, so something has to
        /// call it before LoadScene or _eventSystem stays null.
        /// </summary>
        public void Start()
        {
            _eventSystem = EventSystem.current;
        }

        public async Task LoadScene(ProjectScenes sceneType)
        {
            Debug.LogError("Load scene" + sceneType);
            // Input is blocked for the whole load and re-enabled only after the operation reports
            // done.
            _eventSystem.enabled = false;
            AsyncOperation operation = await SceneManager.LoadSceneAsync
                ((int) sceneType,
                    LoadSceneMode.Additive);
            await new WaitUntil(() => operation.isDone);
            _eventSystem.enabled = true;
        }

        public void AddSceneControllerFromContainer(IBaseSceneController controller)
        {
            _scenesControllers.Push(controller);
            controller.OnSceneCreate();
            controller.OnSceneOpen();
        }

        public IBaseSceneController GetCurrentSceneController()
        {
            // Stack.Peek throws when no controller has been added yet; GetCurrentSceneType is the
            // variant that checks for that.
            return _scenesControllers.Peek();
        }

        public string GetCurrentSceneName()
        {
            return SceneManager.GetActiveScene().name;
        }

        public ProjectScenes GetCurrentSceneType()
        {
            if (_scenesControllers.Count > 0)
            {
                return (ProjectScenes) _scenesControllers.Peek().GetSceneId;
            }

            return ProjectScenes.Empty;
        }

        public async Task DestroyScene()
        {
            Debug.LogError("Destroy scene task");
            if (_scenesControllers.Count > 0)
            {
                var controller = _scenesControllers.Pop();
                controller.OnSceneDestroy();
                // When the popped scene was the last one tracked, the menu is loaded before the
                // unload starts.
                if (_scenesControllers.Count == 0)
                {
                    await LoadScene(ProjectScenes.Menu);
                }

                AsyncOperation operation =
                    await SceneManager.UnloadSceneAsync(SceneManager.GetSceneByBuildIndex(controller.GetSceneId));
                await new WaitUntil(() => operation.isDone);
                // The controller now on top gets OnSceneOpen again, but not OnSceneCreate.
                if (_scenesControllers.Count > 0)
                {
                    controller = _scenesControllers.Peek();
                    controller.OnSceneOpen();
                }
            }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Reloads the current scene in the default single mode, which replaces every loaded scene,
        /// so the controllers below the popped one are destroyed with their scenes.
        /// </summary>
        public async Task Restart()
        {
            // Throws on an empty stack, because Stack.Pop does.
            IBaseSceneController currentBaseSceneController =
                _scenesControllers.Pop();
            int currentScene = currentBaseSceneController.GetSceneId;
            currentBaseSceneController.OnSceneDestroy();
            while (_scenesControllers.Count > 0)
            {
                _scenesControllers.Pop().OnSceneDestroy();
            }
            await SceneManager.LoadSceneAsync(currentScene);
        }
    }
}
