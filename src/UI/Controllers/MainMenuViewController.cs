/*
 * Drives the main menu scene. Initialize links the share and play-with-bot buttons and the share
 * and internet signals to handlers, then fires a test request signal. Start loads active
 * multiplayer games and shows the banner ad only when no popup is open. OnSceneOpen opens the
 * daily reward popup, checks connectivity and fills the current progress view from the player's
 * level, while sharing is queued through CommandManager instead of run at once.
 */
using Zenject;
using Signals;
using ScriptableObjects;
using UI.Managers;
using UI.View;
using UnityEngine;
using Crossword;
using Firebase;
using Services;
using System;
using System.Threading.Tasks;
using Models;
using Interfaces;

namespace UI.Controllers
{
    public class MainMenuViewController : IInitializable, ILateDisposable, IBaseSceneController
    {
        [Inject] private MainScreenView _mainScreenView;
        [Inject] private FirebaseManager _firebaseManager;
        [Inject] private SignalBus _signalBus;
        [Inject] private MultiplayerMenuView _multiplayerMenuView;
        [Inject] private MultiplayerManager _multiplayerManager;
        [Inject] private CommandManager _commandManager;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private InternetManager _internetManager;
        [Inject] private CurrentProgressView _currentProgressView;
        [Inject] private ProgressModel _progressModel;
        [Inject] private WorldsData _worldsData;
        [Inject] private AnalyticsManager analyticsManager;
        [Inject] private PopupManager _popupManager;
        
        public int GetSceneId => (int) Enums.ProjectScenes.Menu;
        
        public void Initialize()
        {
            _multiplayerMenuView.ShareButtonClick += MultiplayerMenuViewOnShareButtonClick;
            _mainScreenView.PlayWithBotEvent += MainScreenViewOnPlayWithBotEvent;
            // The share signal reuses the button handler, so both paths queue the same link
            // command.
            _signalBus.Subscribe<ShareLinkWithFriendsSignal>(MultiplayerMenuViewOnShareButtonClick);
            _signalBus.Subscribe<NoInternetConnectionSignal>(NoInternetConnection);
            _signalBus.Subscribe<YesInternetConnectionSignal>(YesInternetConnection);
        
            // Fired last, after all the handlers above are subscribed.
            _signalBus.Fire<TestRequestSignal>();
        }

        public void Start()
        {
            _multiplayerManager.LoadActiveGames();
            // The banner is shown only if no popup is open at the moment Start runs.
            if (!_popupManager.IsPopupOpened)
            {
                AppodealManager.Instance.ShowBanner();
            }
        }

        private void MainScreenViewOnPlayWithBotEvent()
        {
            // The bot button does not start a game here; it only fires
            // ShowNewNetworkGamePopupSignal.
            _signalBus.Fire<ShowNewNetworkGamePopupSignal>();
        }

        private async Task RequestGameWithBot()
        {
            await _multiplayerManager.PlayWithBot();
        }

        private void MultiplayerMenuViewOnShareButtonClick()
        {
            analyticsManager.share_tapped();
            // Link generation is added to CommandManager under the name generateLink instead of
            // being awaited here.
            _commandManager.AddCommand(new Command(Share), "generateLink");
        }

        private  async Task Share()
        {
            string shortLink = await _multiplayerManager.GetShortLink();
            // A null or empty short link ends the share without showing anything.
            if (!string.IsNullOrEmpty(shortLink))
            {
                ShareWrapper.ShareApp("", shortLink);
            }
        }
        
        public void LateDispose()
        {
            // Removes the two view subscriptions made in Initialize.
            _multiplayerMenuView.ShareButtonClick -= MultiplayerMenuViewOnShareButtonClick;
            _mainScreenView.PlayWithBotEvent -= MainScreenViewOnPlayWithBotEvent;
        }
        
        public void OnSceneCreate()
        {
            Debug.Log("Menu scene create");
        }

        public void OnSceneOpen()
        {
            _signalBus.Fire<OpenDailyRewardPopupSignal>();
            _internetManager.CheckInternetConnection();
            // Example: world ids are offset by one against the Worlds list, so a level in the
            // world with Id 2 takes its title and data from Worlds[1]; the chapter id is passed as
            // text.
            int levelIndex = _playerProfile.CurrentLevel;
            WorldModel worldModel = _progressModel.WorldWithLevelIndex(levelIndex);
            _currentProgressView.SetProgress(
                _worldsData.Worlds[worldModel.Id - 1].Title,
                _progressModel.ChapterWithLevelIndex(levelIndex).Id.ToString(),
                levelIndex,
                _worldsData.Worlds[worldModel.Id - 1]);
            
            Debug.Log("Menu scene open");
        }

        public void OnSceneDestroy()
        {
            Debug.Log("Menu scene destroy");
        }

        private void NoInternetConnection()
        {
            _multiplayerMenuView.ShowNoInternetView("No Internet Connection", "Check your internet connection and try again");
        }
        
        private void YesInternetConnection()
        {
            _multiplayerMenuView.CloseNoInternetView();
        }
    }
}
