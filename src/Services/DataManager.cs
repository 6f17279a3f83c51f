using System;
using System.Linq;
using System.Threading.Tasks;
using Crossword;
using Enums;
using Models;
using ScriptableObjects;
using Signals;
using UI.Managers;
using Zenject;

namespace Services
{
    /// <summary>
    /// The level being played and the player's economy: coins, boosters, experience and the
    /// rewards of a finished level.
    /// </summary>
    public class DataManager : IInitializable
    {
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private CompletedLevelsCacheModel _levelsCache;
        [Inject] private ProgressModel _progressModel;
        [Inject] private GameParamsScriptableObject _gameParams;
        [Inject] private PlayerRanksData _playerRanksData;
        [Inject] private GameDataInitiator _gameDataInitiator;
        [Inject] private AnalyticsManager _analyticsManager;
        [Inject] private AppSceneManager _appSceneManager;

        public event Action LevelLoaded = () => { };
        public event Action CoinsCountChanged = () => { };
        public event Action ExpCountChanged = () => { };
        public event Action BoosterCountChanged = () => { };

        public LevelInfo SelectedLevel { get; private set; }

        public int CoinsCount => _playerProfile.Coins;

        public int ExpCount => _playerProfile.Experience;

        public void Initialize()
        {
            // The first start is stamped once.
            if (_playerProfile.FirstStartDateTicks == 0)
                _playerProfile.FirstStartDateTicks = DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Selects the player's current level; a level that does not exist gives the first one.
        /// Progress saved for another level is dropped.
        /// </summary>
        public Task LoadLevel()
        {
            var level = _levelsCache.LoadLevelFromCache(_playerProfile.CurrentLevel) ?? _levelsCache.CompletedLevels.First();
            _playerProfile.CurrentLevel = level.LevelId;
            if (_playerProfile.CurrentLevelProgress.LevelIndex != level.LevelId)
            {
                _playerProfile.CurrentLevelProgress.Clear();
                _playerProfile.CurrentLevelProgress.LevelIndex = level.LevelId;
            }

            SelectedLevel = level;
            UnityEngine.Debug.Log($"Level {level.LevelId} loaded: {new string(level.LettersPalette)}, {_playerProfile.Name} has {_playerProfile.Coins} coins, exp {_playerProfile.Experience}");
            LevelLoaded();
            return Task.CompletedTask;
        }

        public Task LoadOnlineGame()
        {
            SelectedLevel = _playerProfile.CurrentOnlineLevel;
            LevelLoaded();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Moves on unless the rewards of the level already did.
        /// </summary>
        public async Task SelectNextLevel()
        {
            if (SelectedLevel != null && _playerProfile.CurrentLevel == SelectedLevel.LevelId)
                _playerProfile.CurrentLevel = NextLevelId(SelectedLevel.LevelId);
            await LoadLevel();
        }

        /// <summary>
        /// For golden words the value is the number of cells, paid per cell; otherwise it is coins.
        /// </summary>
        public void AddCoins(AddCoinsType type, int value)
        {
            _playerProfile.Coins += type == AddCoinsType.OpenGoldenWord
                ? value * _gameParams.GameParameters.RewardPerGoldenCell
                : value;
            CoinsCountChanged();
        }

        /// <summary>
        /// Pays for a booster: an owned one is used first, else its price in coins (the given
        /// price, or the booster's price when 0). False when the player has neither.
        /// </summary>
        public bool SpentCoins(BoostersType type, int price)
        {
            if (_playerProfile.GetBoostersCount(type) > 0)
            {
                switch (type)
                {
                    case BoostersType.Hint:
                        _playerProfile.BoosterHint--;
                        break;
                    case BoostersType.MegaHint:
                        _playerProfile.BoosterMega--;
                        break;
                    case BoostersType.TargetHint:
                        _playerProfile.BoosterTarget--;
                        break;
                }

                BoosterCountChanged();
            }
            else
            {
                var cost = price > 0 ? price : _gameParams.GetBoosterPrice(type);
                if (_playerProfile.Coins < cost)
                    return false;
                _playerProfile.Coins -= cost;
                CoinsCountChanged();
            }

            switch (type)
            {
                case BoostersType.Hint:
                    _analyticsManager.hint_1_used();
                    break;
                case BoostersType.TargetHint:
                    _analyticsManager.hint_2_used();
                    break;
                case BoostersType.MegaHint:
                    _analyticsManager.hint_3_used();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Coins for the level being finished: the last level of a chapter pays the chapter
        /// reward, the last level of a world the world reward as well.
        /// </summary>
        public int GetRewards()
        {
            var levelId = SelectedLevel.LevelId;
            var reward = 0;
            if (_progressModel.ChapterWithLevelIndex(levelId).LevelsList.Last().LevelIndex == levelId)
                reward += _gameParams.GameParameters.RewardPerChapter;
            if (_progressModel.WorldWithLevelIndex(levelId).ChaptersList.Last().LevelsList.Last().LevelIndex == levelId)
                reward += _gameParams.GameParameters.RewardPerWorld;
            return reward;
        }

        /// <summary>
        /// Pays a finished game: coins for the level and its bonus words, experience (in a duel
        /// only to the winner), the rank it reaches; a solo level also opens and selects the next
        /// level. The profile is saved.
        /// </summary>
        public void ApplyRewards(LevelCompletedSignal signal)
        {
            var isPve = signal.GameType == GameType.Pve;
            _playerProfile.Coins += signal.LevelReward +
                                    signal.LevelBonusWordsFound * _gameParams.GameParameters.RewardPerBonusWord;
            if (isPve || signal.Winner)
                _playerProfile.Experience += signal.LevelExp;

            var rank = _playerRanksData.GetLevelForExperience(_playerProfile.Experience);
            if (rank > _playerProfile.Level)
            {
                _playerProfile.Level = rank;
                _analyticsManager.LevelUp();
            }

            if (isPve)
            {
                if (_playerProfile.CurrentLevel == _playerProfile.OpenedLevelIndex)
                    _playerProfile.OpenedLevelIndex++;
                _playerProfile.CurrentLevel = NextLevelId(_playerProfile.CurrentLevel);
                _playerProfile.CurrentLevelProgress.Clear();
                _analyticsManager.PveLevelComplete();
            }
            else
            {
                _analyticsManager.pvp_level_complete();
            }

            CoinsCountChanged();
            ExpCountChanged();
            _gameDataInitiator.SaveData();
        }

        /// <summary>
        /// Levels of the old pack list: a pack is a chapter, counted over all worlds.
        /// </summary>
        public LevelPackInfo GetLevelPack(int packIndex)
        {
            var chapter = _progressModel.WorldsList.SelectMany(w => w.ChaptersList).ElementAt(packIndex);
            return new LevelPackInfo
            {
                Levels = chapter.LevelsList.Select(l => _levelsCache.LoadLevelFromCache(l.LevelIndex)).ToArray()
            };
        }

        public async void SelectLevel(int packIndex, int levelIndex)
        {
            _playerProfile.CurrentLevel = GetLevelPack(packIndex).Levels[levelIndex].LevelId;
            await _appSceneManager.LoadScene(ProjectScenes.Game);
        }

        /// <summary>
        /// After the last level play starts again from the first.
        /// </summary>
        private int NextLevelId(int levelId)
        {
            return _levelsCache.ContainsLevel(levelId + 1) ? levelId + 1 : _levelsCache.CompletedLevels.First().LevelId;
        }
    }
}
