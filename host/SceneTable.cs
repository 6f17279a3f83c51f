using System;
using Enums;
using Installers;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Host
{
    /// <summary>
    /// The build's scene list. Each scene stands for its scene file: a SceneContext with the scene's
    /// installers on its object (serialized fields filled with placeholders), and in the boot scene
    /// the EventSystem that takes input.
    /// </summary>
    public static class SceneTable
    {
        public const int ChaptersSceneIndex = 5;

        public static void Register()
        {
            Engine.RegisterScene(0, "Bootstrap", () =>
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                Build(typeof(BootstrapperInstaller), typeof(SignalsInstaller));
            });
            Engine.RegisterScene((int)ProjectScenes.Menu, "Menu", () => Build(typeof(MenuInstaller)));
            Engine.RegisterScene((int)ProjectScenes.Game, "Game", () => Build(typeof(GameInstaller)));
            Engine.RegisterScene((int)ProjectScenes.Empty, "Empty", () => Build());
            Engine.RegisterScene((int)ProjectScenes.Profile, "Profile", () => Build(typeof(ProfileSceneInstaller)));
            Engine.RegisterScene(ChaptersSceneIndex, "ChaptersScene", () => Build(typeof(ChaptersSceneInstaller)));
        }

        /// <summary>
        /// As in Zenject, the first scene context to load brings the project context with it, so it
        /// installs first and what it creates lands in that scene.
        /// </summary>
        public static void Build(params Type[] installers)
        {
            if (!ProjectContext.HasInstance)
            {
                GameStart.CreateProjectContext();
            }
            var sceneContext = new GameObject("SceneContext");
            sceneContext.AddComponent<SceneContext>();
            foreach (Type installer in installers)
            {
                Engine.Fill(sceneContext.AddComponent(installer));
            }
        }
    }
}
