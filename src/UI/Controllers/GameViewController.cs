/*
 * Connects the in-game UI view to the crossword controller, data manager, multiplayer manager and
 * signal bus for the game scene. Initialize subscribes handlers to view buttons, data-change
 * events, crossword events and signals. The handlers push counts, tooltips and panel states back
 * into the view, or forward booster, shuffle and navigation requests to the controllers.
 * GameStartEvent runs Start, which fills the view with the current coin, bonus-word and booster
 * counts, and target mode is state shared by the arrow button, letter clicks and the tile
 * highlight. OnSceneDestroy removes every subscription made in Initialize and clears the view
 * reference, so it must come after Initialize.
 */
using Crossword;
using Crossword.Selector;
using Interfaces;
using CALNELIA.Common.Utilities;
using CALNELIA.Prefab.Manager;
using UI.Managers;
using Services;
using Signals;
using System;
using System.Threading.Tasks;
using I2.Loc;
using ScriptableObjects;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;

namespace UI.Controllers
{
    /// <summary>
    /// Scene teardown lives in OnSceneDestroy rather than Dispose, which is empty.
    /// </summary>
    public class GameViewController : IInitializable, IBaseSceneController, IDisposable
    {
        [Inject] private GameUIView _gameUiView;
        [Inject] private ICrosswordController _crosswordController;
        [Inject] private DataManager _dataManager;
        [Inject] private SelectorController _selectorController;
        [Inject] private CrosswordView _crosswordView;
        [Inject] private PopupManager m_popupManager;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private SignalBus _signalBus;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private GameParamsScriptableObject _gameParamsScriptableObject;
        [Inject] private MultiplayerManager _multiplayerManager;
        [Inject] private InternetManager _internetManager;

        /// <summary>
        /// True while the target booster is armed, so the next letter click spends the booster
        /// instead of going to LetterOnOnClick. Change it only through SetTargetMode so the view,
        /// arrow animation, highlight and tooltip stay in step with it.
        /// </summary>
        private bool _targetMode;
        /// <summary>
        /// Counts turn events; each call of the turn handler takes the next number as a token, so a
        /// delayed call can tell whether a newer turn event has arrived since.
        /// </summary>
        private int _playerTurnEventsCount;

        public void Initialize()
        {
            // Each subscription here has a matching removal in OnSceneDestroy; a new one needs
            // both, or its handler keeps firing after the view reference is cleared.
            _gameUiView.HintPressed += GameUiViewOnHintPressed;
            _gameUiView.HintMegaPressed += GameUiViewOnHintMegaPressed;
            _gameUiView.ShufflePressed += GameUiViewOnShufflePressed;
            _gameUiView.MainMenuPressed += GameUiViewOnMainMenuPressed;
            _gameUiView.LevelSelectorPressed += GameUiViewOnLevelSelectorPressed;
            _gameUiView.ArrowPressed += GameUiViewOnArrowPressed;
            _gameUiView.ShopButtonPressed += GameUiViewOnShopButtonPressed;
            _gameUiView.ClosePvpViewButtonPressed += GameUiViewOnClosePvpViewButtonPressed;
            _gameUiView.ShowPvpViewButtonPressed += GameUiViewOnShowPvpViewButtonPressed;
            _multiplayerManager.GamesListUpdateEvent += MultiplayerManagerOnGamesListUpdateEvent;
            _dataManager.CoinsCountChanged += UpdateCoins;
            _dataManager.ExpCountChanged += UpdateExp;
            _dataManager.BoosterCountChanged += UpdateBoostersCount;
            _crosswordView.CrosswordLetterClick += CrosswordViewOnCrosswordLetterClick;
            _crosswordController.PlayerTurnEvent += CrosswordControllerOnPlayerTurnEvent;
            _crosswordController.BonusWordOpenedEvent += CrosswordControllerOnBonusWordOpenedEvent;
            _crosswordController.GameStartEvent += Start;
            _signalBus.Subscribe<LevelCompletedSignal>(CrosswordControllerOnLevelCompleted);
            _signalBus.Subscribe<NoInternetConnectionSignal>(NoInternetConnection);
            _signalBus.Subscribe<YesInternetConnectionSignal>(YesInternetConnection);
        }

        /// <summary>
        /// Also called directly from UpdateBoostersCount, so the PvP active games badge refreshes
        /// whenever the booster counts do.
        /// </summary>
        private void MultiplayerManagerOnGamesListUpdateEvent()
        {
            _gameUiView.SetPvpActiveGamesCount(_multiplayerManager.ActiveGamesCount);
        }

        private void GameUiViewOnShowPvpViewButtonPressed()
        {
            // Requests a connectivity check, then opens the PvP panel with no condition on that
            // check.
            _internetManager.CheckInternetConnection();
            _gameUiView.ShowPvpAdapter(true);
        }

        private void GameUiViewOnClosePvpViewButtonPressed()
        {
            _gameUiView.ShowPvpAdapter(false);
        }

        private void GameUiViewOnShopButtonPressed()
        {
            // The shop popup is told it was opened from the game screen.
            _signalBus.Fire(new ShowShopPopupSignal()
            {
                sceneId = ScreenId.game_screen
            });
        }

        /// <summary>
        /// Level completion arrives as a signal rather than a controller event, and here it only
        /// blocks player controls in the view.
        /// </summary>
        private void CrosswordControllerOnLevelCompleted(LevelCompletedSignal obj)
        {
            _gameUiView.BlockPlayerControls();
        }

        /// <summary>
        /// Runs on BoosterCountChanged and from Start. Each booster row gets the count owned in the
        /// player profile, its own price from the game parameters and the full parameter set, and
        /// the PvP badge is then refreshed too.
        /// </summary>
        public void UpdateBoostersCount()
        {
            _gameUiView.SetNormalHintCount(
                _playerProfile.BoosterHint,
                _gameParamsScriptableObject.GameParameters.HintBoosterPrice,
                _gameParamsScriptableObject.GameParameters);
            _gameUiView.SetTargetHintCount(
                _playerProfile.BoosterTarget,
                _gameParamsScriptableObject.GameParameters.TargetBoosterPrice,
                _gameParamsScriptableObject.GameParameters);
            _gameUiView.SetMegaHintCount(
                _playerProfile.BoosterMega,
                _gameParamsScriptableObject.GameParameters.MegaHintBoosterPrice,
                _gameParamsScriptableObject.GameParameters);
            MultiplayerManagerOnGamesListUpdateEvent();
        }

        /// <summary>
        /// Recounts from the controller's list of opened bonus words each time instead of
        /// incrementing, so the shown number follows the list.
        /// </summary>
        private void CrosswordControllerOnBonusWordOpenedEvent()
        {
            _gameUiView.SetBonusWordsCount(_crosswordController.GetOpenedBonusWords().Count);
        }

        /// <summary>
        /// Hooked to GameStartEvent rather than run in Initialize, so the view is filled when a
        /// game starts; the PvP panel starts hidden.
        /// </summary>
        public void Start()
        {
            _gameUiView.ShowPvpAdapter(false, true);
            _gameUiView.SetCoinsCount(_dataManager.CoinsCount, true);
            _gameUiView.SetBonusWordsCount(_crosswordController.GetOpenedBonusWords().Count);
            UpdateBoostersCount();
        }

        /// <summary>
        /// Runs on every turn change; state true picks the swipe_on_letters tooltip and false the
        /// opponent_turn one. The tooltip and bonus count are refreshed first, and a finished game
        /// only hides the PvP panel.
        /// </summary>
        private async void CrosswordControllerOnPlayerTurnEvent(bool state, bool gameFinished)
        {
            Debug.LogError("on player turn event");
            // Example: an opponent turn takes token 4 and starts waiting; if the player's turn
            // arrives within 1500 ms it takes token 5, so the waiting call sees 4 against 5 and
            // leaves the panel alone.
            int playerTurnEvent = ++_playerTurnEventsCount;
            // Passing null ends any selector drag still in progress before the turn changes hands.
            _selectorController.OnEndDrag(null);
            _gameUiView.SetTooltipText(state
                ? LocalizationManager.GetTranslation("swipe_on_letters")
                : LocalizationManager.GetTranslation("opponent_turn"));
            _gameUiView.ShowTooltip(true);
            _gameUiView.SetBonusWordsCount(_crosswordController.GetOpenedBonusWords().Count);

            if (gameFinished)
            {
                _gameUiView.ShowPvpAdapter(false);
                return;
            }

            if (!state)
            {
                // After this 1500 ms delay the scene may have been destroyed. OnSceneDestroy sets
                // _gameUiView to null, which is why it is checked before use; a later turn event
                // decides the panel itself.
                await Task.Delay(1500);
                if (_gameUiView != null && playerTurnEvent == _playerTurnEventsCount)
                {
                    _gameUiView.ShowPvpAdapter(true);
                }
            }

            // On the player's own turn the panel closes at once, with no delay.
            if (state)
            {
                _gameUiView.ShowPvpAdapter(false);
            }
        }

        private async void GameUiViewOnLevelSelectorPressed()
        {
            // The level is closed before the scene is destroyed, and ChaptersScene starts loading
            // additively only after DestroyScene completes.
            _crosswordController.CloseLevel();
            await _appSceneManager.DestroyScene();
            SceneManager.LoadSceneAsync("ChaptersScene", LoadSceneMode.Additive);
        }

        private async void GameUiViewOnMainMenuPressed()
        {
            // Same teardown as the level selector, but no scene is loaded afterwards.
            _crosswordController.CloseLevel();
            await _appSceneManager.DestroyScene();
        }

        private void ShowPlayerUi(bool state)
        {
            // Leaves target mode before changing the player UI, so an armed target booster does
            // not stay active across the change.
            SetTargetMode(false);
            _gameUiView.ShowPlayerUi(state);
        }

        private void CrosswordViewOnCrosswordLetterClick(object sender, Letter e)
        {
            // In target mode the clicked letter is set as the target before the TargetHint booster
            // is used, and the mode then ends, so one activation covers one click.
            if (_targetMode)
            {
                _crosswordController.SetTargetLetter(e);
                _crosswordController.UseBooster(Enums.BoostersType.TargetHint);
                SetTargetMode(false);
            }
            else
            {
                _crosswordController.LetterOnOnClick(e);
            }
        }

        /// <summary>
        /// Keeps the target state together: view mode, flag, arrow animation and empty-tile
        /// highlight, plus the tooltip, which goes back to swipe_on_letters when the mode is turned
        /// off.
        /// </summary>
        private void SetTargetMode(bool state)
        {
            _gameUiView.SetTargetMode(state);
            _targetMode = state;
            _gameUiView.AnimateArrowBooster(state);
            _crosswordController.HighlightEmptyTiles(state);
            _gameUiView.SetTooltipText(
                state ? LocalizationManager.GetTranslation("booster_hand_active") : LocalizationManager.GetTranslation("swipe_on_letters"));
        }

        private void GameUiViewOnArrowPressed()
        {
            // Toggles target mode only while a target booster can be used; otherwise the press
            // changes nothing.
            if (_crosswordController.CheckBoosterAvailable(Enums.BoostersType.TargetHint))
            {
                SetTargetMode(!_targetMode);
            }
        }

        private void GameUiViewOnShufflePressed()
        {
            _selectorController.ShuffleSelectorLetters();
        }

        private void GameUiViewOnHintMegaPressed()
        {
            // The mega booster is spent only when the controller reports it available; the normal
            // hint below follows the same rule.
            if (_crosswordController.CheckBoosterAvailable(Enums.BoostersType.MegaHint))
            {
                _crosswordController.UseBooster(Enums.BoostersType.MegaHint);
            }
        }

        private void GameUiViewOnHintPressed()
        {
            if (_crosswordController.CheckBoosterAvailable(Enums.BoostersType.Hint))
            {
                _crosswordController.UseBooster(Enums.BoostersType.Hint);
            }
        }

        /// <summary>
        /// CoinsCountChanged and ExpCountChanged carry no value, so these handlers read the current
        /// totals from DataManager.
        /// </summary>
        private void UpdateCoins()
        {
            _gameUiView.SetCoinsCount(_dataManager.CoinsCount);
        }

        private void UpdateExp()
        {
            _gameUiView.SetExpCount(_dataManager.ExpCount);
        }

        public void OnSceneCreate()
        {
            Debug.Log("Game scene create");
        }

        public void OnSceneOpen()
        {
            Debug.Log("Game scene open");
        }

        /// <summary>
        /// Clears notification popups and recycles all prefabs through PrefabManager, then removes
        /// each handler added in Initialize.
        /// </summary>
        public void OnSceneDestroy()
        {
            _signalBus.Fire<ClearNotificationPopupSignal>();
            PrefabManager.Instance.RecycleAll();

            _gameUiView.HintPressed -= GameUiViewOnHintPressed;
            _gameUiView.HintMegaPressed -= GameUiViewOnHintMegaPressed;
            _gameUiView.ShufflePressed -= GameUiViewOnShufflePressed;
            _gameUiView.MainMenuPressed -= GameUiViewOnMainMenuPressed;
            _gameUiView.LevelSelectorPressed -= GameUiViewOnLevelSelectorPressed;
            _gameUiView.ArrowPressed -= GameUiViewOnArrowPressed;
            _gameUiView.ShopButtonPressed -= GameUiViewOnShopButtonPressed;
            _gameUiView.ClosePvpViewButtonPressed -= GameUiViewOnClosePvpViewButtonPressed;
            _gameUiView.ShowPvpViewButtonPressed -= GameUiViewOnShowPvpViewButtonPressed;
            _multiplayerManager.GamesListUpdateEvent -= MultiplayerManagerOnGamesListUpdateEvent;
            _dataManager.CoinsCountChanged -= UpdateCoins;
            _dataManager.ExpCountChanged -= UpdateExp;
            _dataManager.BoosterCountChanged -= UpdateBoostersCount;
            _crosswordView.CrosswordLetterClick -= CrosswordViewOnCrosswordLetterClick;
            _crosswordController.PlayerTurnEvent -= CrosswordControllerOnPlayerTurnEvent;
            _crosswordController.BonusWordOpenedEvent -= CrosswordControllerOnBonusWordOpenedEvent;
            _crosswordController.GameStartEvent -= Start;
            // Cleared only after the view unsubscriptions above, which still need the reference;
            // the delayed branch of CrosswordControllerOnPlayerTurnEvent checks for this null.
            _gameUiView = null;
            _signalBus.Unsubscribe<LevelCompletedSignal>(CrosswordControllerOnLevelCompleted);
            _signalBus.Unsubscribe<NoInternetConnectionSignal>(NoInternetConnection);
            _signalBus.Unsubscribe<YesInternetConnectionSignal>(YesInternetConnection);
            Debug.Log("Game scene destroy");
        }

        public int GetSceneId => (int) Enums.ProjectScenes.Game;

        /// <summary>
        /// Empty; teardown is done in OnSceneDestroy.
        /// </summary>
        public void Dispose()
        {
            
        }

        private void NoInternetConnection()
        {
            // Shown on NoInternetConnectionSignal with fixed English text rather than translation
            // keys, and closed again by YesInternetConnectionSignal.
            _gameUiView.ShowNoInternetView("No Internet Connection", "Check your internet connection and try again");
        }

        private void YesInternetConnection()
        {
            _gameUiView.CloseNoInternetView();
        }
    }
}
