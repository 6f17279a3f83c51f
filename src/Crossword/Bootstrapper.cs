/*
 * Loads the game scene through the scene manager when the dependency container initializes this
 * class.
 */
using Crossword;
using Enums;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;


namespace Crossword
{
    public class Bootstrapper : IInitializable
    {
        [Inject] UI.Managers.AppSceneManager _appSceneManager;
        [Inject] private PlayerProfile _playerProfile;

        public async void Initialize()
        {
            ProjectScenes scene = _playerProfile.TutorialFinished ? ProjectScenes.Game : ProjectScenes.Game;
            // Because the method is async void, the container does not wait for the scene load to
            // finish.
            await _appSceneManager.LoadScene(scene);
        }
    }
}
