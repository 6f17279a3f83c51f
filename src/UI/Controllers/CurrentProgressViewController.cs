/*
 * Keeps the main-menu progress panel in step with the player's current level and turns its start
 * button into a queued scene load. Initialize fills the view once and then subscribes to the
 * button and to level loading; LateDispose removes both handlers.
 */
using System.Threading.Tasks;
using Crossword;
using Enums;
using Models;
using ScriptableObjects;
using Services;
using UI.Managers;
using UI.View;
using Zenject;

namespace UI.Controllers
{
    public class CurrentProgressViewController : IInitializable, ILateDisposable
    {
        [Inject] private CurrentProgressView _currentProgressView;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ProgressModel _progressModel;
        [Inject] private CommandManager _commandManager;
        [Inject] private DataManager _dataManager;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private WorldsData _worldsData;
        [Inject] private AnalyticsManager analyticsManager;

        public void Initialize()
        {
            UpdateView();
            _currentProgressView.StartLevelButtonEvent += CurrentProgressViewOnStartLevelButtonEvent;
            _dataManager.LevelLoaded += UpdateView;
        }

        private void CurrentProgressViewOnStartLevelButtonEvent()
        {
            // The scene load is wrapped in a command and queued on the command manager under the
            // "mainMenu" key instead of being run directly.
            _commandManager.AddCommand(new Command(LoadGameScene), "mainMenu");
        }
        
        private async Task LoadGameScene()
        {
            // The analytics event is logged before the scene load is awaited, so it is recorded
            // even if loading fails.
            analyticsManager.PveLevelStart(ScreenId.game_screen);
            await _appSceneManager.LoadScene(ProjectScenes.Game);
        }

        private void UpdateView()
        {
            var currentLevel = _playerProfile.CurrentLevel;
            var worldModel = _progressModel.WorldWithLevelIndex(currentLevel);
            // World ids are 1-based while the Worlds list is 0-based, so world id 1 reads
            // Worlds[0]. The chapter id is passed as text.
            _currentProgressView.SetProgress(_worldsData.Worlds[worldModel.Id - 1].Title,
                _progressModel.ChapterWithLevelIndex(currentLevel).Id.ToString(), currentLevel,
                _worldsData.Worlds[worldModel.Id - 1]);
        }

        public void LateDispose()
        {
            // These unsubscriptions pair with the ones in Initialize, so the view and the data
            // manager stop calling into this controller after disposal.
            _currentProgressView.StartLevelButtonEvent -= CurrentProgressViewOnStartLevelButtonEvent;
            _dataManager.LevelLoaded -= UpdateView;
        }
    }
}
