/*
 * Sets up the game scene's container: one crossword controller chosen from player and multiplayer
 * state, scene views taken from the scene or created from prefabs, and the game view controllers.
 * Start then starts the chosen controller and registers the game view controller with the scene
 * manager.
 */
using UnityEngine;
using Zenject;
using Crossword;
using UI.View;
using Crossword.Selector;
using UI.Controllers;
using UI.Controllers.Popups;
using UI.Managers;
using System;

namespace Installers
{
    public class GameInstaller : MonoInstaller
    {
        /// <summary>
        /// These are injected from a parent container before InstallBindings runs, which reads them
        /// to choose the controller.
        /// </summary>
        [Inject] MultiplayerManager _multiplayerManager;
        [Inject] AppSceneManager _appSceneManager;
        [Inject] PlayerProfile _playerProfile;
        ICrosswordController _crosswordController;

        public override void InstallBindings()
        {
            Debug.LogError(_playerProfile.TutorialFinished);
            // An unfinished tutorial takes priority over an open online game: TutorialFinished
            // false with IsOnlineGameOpen true still binds the tutorial controller.
            if (!_playerProfile.TutorialFinished)
            {
                // Binding IInitializable and IDisposable as well lets Zenject call Initialize and
                // Dispose on the single instance.
                Container.Bind<ICrosswordController, IInitializable, IDisposable>().To<TutorialCrosswordController>().AsSingle();
            }
            else if (_multiplayerManager.IsOnlineGameOpen)
            {
                Container.Bind<ICrosswordController, IInitializable, IDisposable>().To<MultiplayerCrosswordController>().AsSingle();
            }
            else
            {
                Container.Bind<ICrosswordController, IInitializable, IDisposable>().To<CrosswordController>().AsSingle();
            }

            Container.BindFromSceneOrPrefab<SelectorController>();
            Container.BindFromSceneOrPrefab<GameUIView>();
            Container.BindFromSceneOrPrefab<CrosswordView>();
            Container.BindFromSceneOrPrefab<LineController>();
            Container.BindFromSceneOrPrefab<SelectedWordController>();

            Container.BindInterfacesAndSelfTo<GameViewController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BonusPopupController>().AsSingle();

        }

        public override void Start()
        {
            base.Start();

            _crosswordController = Container.Resolve<ICrosswordController>();
            _crosswordController.Start();

            _appSceneManager.AddSceneControllerFromContainer(Container.Resolve<GameViewController>());
        }
    }
}
