/*
 * Shows the end-of-game result when LevelCompletedSignal fires. After a 1.5 second pause, a PvE
 * game fills LevelCompletePopupView with experience, rewards and chapter progress, and any other
 * game type fills LevelLosePopupView with both players' scores and avatars and a rematch option.
 * Rewards are applied between reading the starting level and animating the experience bar, so the
 * animation can show a level-up. The chosen view is kept as ILevelCompleteView with six handlers
 * attached. Next level and back wait for _isReadyToClose, which the view's enabled event sets
 * after the game scene may be destroyed, and then remove those handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Crossword;
using Enums;
using Interfaces;
using Models;
using Plugins.AsyncAwaitUtil.Source;
using Services;
using Signals;
using UI.Managers;
using UI.View.Popups;
using UnityEngine;
using Zenject;

namespace UI.Controllers.Popups
{
    public class LevelCompletePopupController : IInitializable, ILateDisposable
    {
        [Inject] private PopupManager _popupManager;
        [Inject] private DataManager _dataManager;
        [Inject] private SignalBus _signalBus;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ProgressModel _progressModel;
        [Inject] private ScriptableObjects.PlayerRanksData _playerRanksData;
        [Inject] private ScriptableObjects.WorldsData _worldsData;
        [Inject] private FileManager _fileManager;
        [Inject] private MultiplayerManager _multiplayerManager;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private AnalyticsManager _analyticsManager;
        [Inject] private Firebase.FirebaseManager _firebaseManager;

        /// <summary>
        /// Starts with an empty lambda so that invoking it with no subscribers does not throw.
        /// </summary>
        public event Action<List<string>, Dictionary<string, WordInfo>>
            ShowLevelCompleteDefinitions = (list, infos) => { };

        /// <summary>
        /// Set for each signal and read only by the next-level analytics call.
        /// </summary>
        private bool isPve;
        private LevelInfo _pveLevelInfo;
        private ILevelCompleteView _levelCompleteView;
        private LevelCompletedSignal _levelCompletedSignal;
        /// <summary>
        /// Reset to false when a result arrives and set to true once the enabled handler finishes;
        /// the next-level and back handlers wait on it.
        /// </summary>
        private bool _isReadyToClose;
        /// <summary>
        /// Read from remote config on each result. "main_screen" switches the button to the
        /// next-level label and makes the enabled handler destroy the scene.
        /// </summary>
        private string _pveWinScreenBehavior;

        /// <summary>
        /// WaitUntil holds a tap made before the enabled handler has finished, so closing never
        /// runs ahead of scene destruction. After that it fires LoadNexLevelSignal and removes
        /// every handler that CrosswordControllerOnLevelCompleted added.
        /// </summary>
        private async void LevelCompleteViewOnNextLevelEvent()
        {
            await new WaitUntil(() => _isReadyToClose);
            _levelCompleteView.Close();
            if (isPve && _pveLevelInfo != null)
            {
                // Analytics are sent only for PvE games that recorded a selected level.
                _analyticsManager.tap_next_lvl(_pveLevelInfo.LevelId, _pveLevelInfo.Checksum);
            }

            _signalBus.Fire(new LoadNexLevelSignal());
            _levelCompleteView.NextLevelEvent -= LevelCompleteViewOnNextLevelEvent;
            _levelCompleteView.ShowDictionaryEvent -= LevelCompleteViewOnShowDictionaryEvent;
            _levelCompleteView.OpenShopEvent -= LevelCompleteViewOnOpenShopEvent;
            _levelCompleteView.RematchEvent -= LevelCompleteViewOnRematchEvent;
            _levelCompleteView.EnabledEvent -= LevelCompleteViewOnEnabledEvent;
            _levelCompleteView.BackPressedEvent -= LevelCompleteViewOnBackPressedEvent;
        }

        private void LevelCompleteViewOnShowDictionaryEvent()
        {
            // Uses the signal stored for the latest result, so it lists that game's words.
            ShowLevelCompleteDefinitions(_levelCompletedSignal.CollectedWords,
                _levelCompletedSignal.CrosswordsWordsDictionary);
        }

        public void Initialize()
        {
            _signalBus.Subscribe<LevelCompletedSignal>(CrosswordControllerOnLevelCompleted);
        }

        private async void CrosswordControllerOnLevelCompleted(LevelCompletedSignal signal)
        {
            // The remote value is read before the delay, and the enabled handler also uses it
            // later.
            _pveWinScreenBehavior = _firebaseManager.GetRemoteConfigValue("pve_win_screen_behavior").StringValue;
            _levelCompletedSignal = signal;
            // Reset before showing, so close requests wait for this view's own enabled event.
            _isReadyToClose = false;
            await Task.Delay(1500);
            // Captured before ApplyRewards so the later comparison can detect a level-up; for
            // example, level 4 before and 5 after passes true to AnimateChangeExp.
            var playerLevel = _playerProfile.Level;
            isPve = _levelCompletedSignal.GameType == GameType.Pve;
            if (_levelCompletedSignal.GameType == GameType.Pve)
            {
                _pveLevelInfo = _dataManager.SelectedLevel;
                var levelCompleteView = _popupManager.GetView<LevelCompletePopupView>();
                levelCompleteView.SetExp(
                    _playerRanksData.GetLevelProgress(_playerProfile.Level, _playerProfile.Experience));
                levelCompleteView.SetPlayerLevelText(_playerProfile.Level);
                levelCompleteView.SetRewardsText(signal.LevelExp, _dataManager.CoinsCount,
                    signal.LevelBonusWordsFound);

                levelCompleteView.SetLevelCompletedCogratulations(_playerProfile.CurrentLevel);
                _fileManager.LoadFirebaseImage(_playerProfile.AvatarUrl, levelCompleteView.SetPlayerAvatar);
                // Chapter progress appears only when the finished level is the highest opened one,
                // so replaying an older level hides it.
                if (_playerProfile.CurrentLevel == _playerProfile.OpenedLevelIndex &&
                    signal.GameType == GameType.Pve)
                {
                    // If IndexInChapter returns 9 and the chapter holds 10 levels, progress shows
                    // 10 of 10 and the chapter gift opens.
                    var currentPosition = _progressModel.IndexInChapter(_playerProfile.CurrentLevel) + 1;
                    var chapterMaxCount = _progressModel
                        .ChapterWithLevelIndex(_playerProfile.OpenedLevelIndex).LevelsInChapterCount();
                    levelCompleteView.SetRewardProgress(currentPosition, chapterMaxCount);
                    if (currentPosition == chapterMaxCount)
                    {
                        // OpenGift grants the reward synchronously but is not awaited; its view
                        // update runs after _levelCompleteView is assigned below.
                        OpenGift();
                    }
                }
                else
                {
                    levelCompleteView.ShowRewardProgress(false);
                }

                if (signal.Tutorial)
                {
                    levelCompleteView.SetNextLevelLabel();
                }

                // The tutorial flag and the "main_screen" setting both switch the button to the
                // next-level label.
                if (_pveWinScreenBehavior == "main_screen")
                    levelCompleteView.SetNextLevelLabel();
                // The coin count passed to SetRewardsText above was read before this call, so it
                // shows the balance before the rewards.
                _dataManager.ApplyRewards(_levelCompletedSignal);
                levelCompleteView.AnimateChangeExp(playerLevel < _playerProfile.Level,
                    _playerProfile.Level, _playerRanksData.GetLevelProgress(
                        _playerProfile.Level, _playerProfile.Experience));
                _levelCompleteView = levelCompleteView;
                // Combined with PvpWinCount for the rate-us check below.
                _playerProfile.PveWinCount++;
            }
            else
            {
                // This branch handles both wins and losses, with Winner selecting the title and
                // description.
                var levelCompleteView = _popupManager.GetView<LevelLosePopupView>();
                levelCompleteView.SetContent(_levelCompletedSignal.Winner);
                levelCompleteView.SetPlayerLevelText(_playerProfile.Level,
                    _levelCompletedSignal.OtherPlayerLevel);
                levelCompleteView.SetScoringText($"{_levelCompletedSignal.LevelExp} : {_levelCompletedSignal.LevelOtherExp}");
                levelCompleteView.SetExp(_playerRanksData.GetLevelProgress(_playerProfile.Level,
                    _playerProfile.Experience));
                levelCompleteView.SetRewardsText(signal.LevelExp, _dataManager.CoinsCount,
                    signal.LevelBonusWordsFound);
                levelCompleteView.SetTitleText(_levelCompletedSignal.Winner
                    ? I2.Loc.LocalizationManager.GetTranslation("win_screen_pve_title")
                    : I2.Loc.LocalizationManager.GetTranslation("win_screen_pvp_lose_title"));
                levelCompleteView.SetDescriptionText(_levelCompletedSignal.Winner
                    ? I2.Loc.LocalizationManager.GetTranslation("win_screen_pvp_win_text")
                    : I2.Loc.LocalizationManager.GetTranslation("win_screen_pvp_lose_text"));
                _fileManager.LoadFirebaseImage(_playerProfile.AvatarUrl, levelCompleteView.SetPlayerAvatar);
                _fileManager.LoadFirebaseImage(_levelCompletedSignal.AvatarUrl,
                    levelCompleteView.SetOtherPlayerAvatar);
                // Rematch is offered only to the player who lost.
                levelCompleteView.ShowRematch(!_levelCompletedSignal.Winner);
                _dataManager.ApplyRewards(_levelCompletedSignal);
                // Counted for every non-PvE result, win or lose.
                _playerProfile.PvpBotGames++;
                // On a loss the bar keeps the value set by SetExp and is not animated.
                if (_levelCompletedSignal.Winner)
                {
                    levelCompleteView.AnimateChangeExp(playerLevel < _playerProfile.Level,
                        _playerProfile.Level, _playerRanksData.GetLevelProgress(
                            _playerProfile.Level, _playerProfile.Experience));
                    _playerProfile.PvpWinCount++;
                }

                _levelCompleteView = levelCompleteView;
            }

            // Both branches share this wiring, so every handler works with either view.
            _levelCompleteView.ShowDictionaryEvent += LevelCompleteViewOnShowDictionaryEvent;
            _levelCompleteView.NextLevelEvent += LevelCompleteViewOnNextLevelEvent;
            _levelCompleteView.RematchEvent += LevelCompleteViewOnRematchEvent;
            _levelCompleteView.OpenShopEvent += LevelCompleteViewOnOpenShopEvent;
            _levelCompleteView.EnabledEvent += LevelCompleteViewOnEnabledEvent;
            _levelCompleteView.BackPressedEvent += LevelCompleteViewOnBackPressedEvent;
            _levelCompleteView.ShowPopup(true);

            // A PvP loss leaves both counters unchanged, so the second check stops a loss made
            // right after the 20th win from prompting again; a PvE result or a win that brings the
            // total to exactly 20 prompts once.
            if (_playerProfile.PvpWinCount + _playerProfile.PveWinCount == 20)
            {
                if (_levelCompletedSignal.GameType == GameType.Pve || _levelCompletedSignal.Winner)
                {
                    _analyticsManager.rate_us_show();
                    RateUsTool.OpenRateUs();
                }
            }
        }

        /// <summary>
        /// Waits like the next-level handler and removes the same handlers. It destroys the scene
        /// only while the current scene is Game, then closes without firing LoadNexLevelSignal.
        /// </summary>
        private async void LevelCompleteViewOnBackPressedEvent()
        {
            await new WaitUntil(() => _isReadyToClose);
            _levelCompleteView.NextLevelEvent -= LevelCompleteViewOnNextLevelEvent;
            _levelCompleteView.ShowDictionaryEvent -= LevelCompleteViewOnShowDictionaryEvent;
            _levelCompleteView.OpenShopEvent -= LevelCompleteViewOnOpenShopEvent;
            _levelCompleteView.RematchEvent -= LevelCompleteViewOnRematchEvent;
            _levelCompleteView.EnabledEvent -= LevelCompleteViewOnEnabledEvent;                        
            _levelCompleteView.BackPressedEvent -= LevelCompleteViewOnBackPressedEvent;   
            if(_appSceneManager.GetCurrentSceneType() == ProjectScenes.Game)
                await _appSceneManager.DestroyScene();
            _levelCompleteView.Close();
        }

        private async void LevelCompleteViewOnEnabledEvent()
        {
            // Tutorial, "main_screen" and PvE results destroy the game scene while the popup
            // covers it. Other results keep the scene until back is pressed.
            if (_levelCompletedSignal.Tutorial || _pveWinScreenBehavior == "main_screen" ||
                _levelCompletedSignal.GameType == GameType.Pve)
                await _appSceneManager.DestroyScene();
            _isReadyToClose = true;
        }

        private void LevelCompleteViewOnRematchEvent()
        {
            // The rematch belongs to the duel just ended, whose level DataManager holds.
            if (_dataManager.SelectedLevel != null)
            {
                _analyticsManager.tap_rematch(_dataManager.SelectedLevel.LevelId, _dataManager.SelectedLevel.Checksum);
            }

            // Disabled before the request so the button cannot send a second one.
            _levelCompleteView.DisableRematch();
            _multiplayerManager.RequestRematch(_levelCompletedSignal.Model);
        }

        private void LevelCompleteViewOnOpenShopEvent()
        {
            // Tags the shop with the win screen as its source.
            _signalBus.Fire(new ShowShopPopupSignal {sceneId = ScreenId.win_screen});
        }

        public void LateDispose()
        {
            // Matches the subscription made in Initialize.
            _signalBus.Unsubscribe<LevelCompletedSignal>(CrosswordControllerOnLevelCompleted);
        }

        /// <summary>
        /// Finds the world and chapter of the current level, reads that chapter's reward type and
        /// count from WorldsData, grants it, then shows it on the result view.
        /// </summary>
        private async void OpenGift()
        {
            var worldId = _progressModel.WorldWithLevelIndex(_playerProfile.CurrentLevel).Id;
            // World Id N reads element N-1 of Worlds.
            var world = _worldsData.Worlds[worldId - 1];
            // Chapter 1's reward is the default, and chapter Ids outside 1 to 5 keep it.
            var giftType = world.Chapter1Reward;
            int giftCount = world.Chapter1RewardCount;
            switch (_progressModel.ChapterWithLevelIndex(_playerProfile.CurrentLevel).Id)
            {
                case 1:
                    giftType = world.Chapter1Reward;
                    giftCount = world.Chapter1RewardCount;
                    break;
                case 2:
                    giftType = world.Chapter2Reward;
                    giftCount = world.Chapter2RewardCount;
                    break;
                case 3:
                    giftType = world.Chapter3Reward;
                    giftCount = world.Chapter3RewardCount;
                    break;
                case 4:
                    giftType = world.Chapter4Reward;
                    giftCount = world.Chapter4RewardCount;
                    break;
                case 5:
                    giftType = world.Chapter5Reward;
                    giftCount = world.Chapter5RewardCount;
                    break;
            }

            // Hint_1 adds to BoosterHint, Hint_2 to BoosterTarget and Hint_3 to BoosterMega, while
            // Coins go through DataManager; any other reward type grants nothing but is still
            // shown.
            switch (giftType)
            {
                case Worlds.ChapterReward.Hint_1:
                    _playerProfile.BoosterHint += giftCount;
                    break;
                case Worlds.ChapterReward.Hint_2:
                    _playerProfile.BoosterTarget += giftCount;
                    break;
                case Worlds.ChapterReward.Hint_3:
                    _playerProfile.BoosterMega += giftCount;
                    break;
                case Worlds.ChapterReward.Coins:
                    _dataManager.AddCoins(AddCoinsType.LevelComplete, giftCount);
                    break;
            }

            // The delay yields so the caller, which has no awaits left, assigns _levelCompleteView
            // before the next line uses it.
            await Task.Delay(1);

            // The count is shown with a plus sign, for example "+3" for three boosters.
            _levelCompleteView.OpenGift(giftType, $"+{giftCount}");
        }
    }
}
