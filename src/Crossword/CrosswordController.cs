/*
 * Runs a single-player crossword level. Once the data manager reports a loaded level, it builds a
 * grid of pooled letter tiles from the level's word positions and restores saved progress. It then
 * collects words as the player selects them, opening their tiles, paying coins for payment words
 * and firing completion when every non-bonus word is collected. Shared state is the column-by-row
 * tile array, the word table, a map from each used tile to the words crossing it, and the lists of
 * collected and required words, all rebuilt by StartNewGame. Boosters reveal hint letters after
 * spending coins, and progress is written to the player profile as tiles and words open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Extensions;
using I2.Loc;
using CALNELIA.Common.Utilities;
using CALNELIA.Prefab.API;
using CALNELIA.Prefab.Manager;
using Services;
using Signals;
using UnityEngine;
using Zenject;

namespace Crossword
{
    public class CrosswordController : ICrosswordController, IInitializable, IDisposable
    {
        /// <summary>
        /// Events start with empty handlers, so WordFoundEvent can be raised without a null check.
        /// </summary>
        public event Action LevelCompleted = () => {};
        public event EventHandler<WordInfo> WordFoundEvent = (a, b) => {};
        public event Action<List<string>> ShowDefinitions = (infos) => {};

        /// <summary>
        /// Raised at start with IsPlayerTurn and false; in this controller the player always has
        /// the turn.
        /// </summary>
        public event Action<bool, bool> PlayerTurnEvent = (isPlayerTurn, gameFinished) => {};
        
        
        [Inject] protected DataManager m_dataManager;
        [Inject] protected Selector.SelectorController m_selectorController;
        [Inject] protected SelectedWordController _selectedWordController;
        [Inject] protected UI.View.GameUIView _gameUiView;
        [Inject] protected UI.View.CrosswordView _crosswordView;
        [Inject] protected PlayerProfile _playerProfile;
        [Inject] protected SignalBus m_signalBus;
        [Inject] protected Models.ProgressModel _progressModel;
        [Inject] private UI.Controllers.Popups.LevelCompletePopupController _levelCompletePopupController;
        [Inject] private AnalyticsManager analyticsManager;

        [Inject] private GameParamsScriptableObject _gameParams;
        
        /// <summary>
        /// Tile chosen through SetTargetLetter; the target hint booster reveals it and refuses when
        /// it is null, already opened or already hinted.
        /// </summary>
        private Letter _targetLetter;
        
        /// <summary>
        /// Indexed [column, row] and sized SizeX by SizeY; every cell holds a spawned tile,
        /// including cells that no word uses.
        /// </summary>
        protected Letter[,] m_lettersCrossword;
        
        /// <summary>
        /// Holds only tiles that belong to at least one non-bonus word, each listed once; hint
        /// boosters pick from here, so blank cells are never hinted.
        /// </summary>
        protected List<Letter> _letterCrosswordList = new List<Letter>();
        /// <summary>
        /// Keyed by word text and includes bonus words, which have no tiles on the grid.
        /// </summary>
        protected Dictionary<string, WordInfo> m_words = new Dictionary<string, WordInfo>();
        /// <summary>
        /// Maps each used tile to the non-bonus words passing through it, so a crossing tile lists
        /// both words; used to find words completed by another word's letters.
        /// </summary>
        protected Dictionary<Letter, List<WordInfo>> _crosswordsLettersDictionary = new Dictionary<Letter, List<WordInfo>>();
        
        /// <summary>
        /// Words collected so far, in collection order and including bonus words; replaced from the
        /// save when a level starts.
        /// </summary>
        protected List<string> _collectedWords = new List<string>();
        /// <summary>
        /// The level's non-bonus words; the level is complete once each is in _collectedWords, so
        /// an empty list counts as complete.
        /// </summary>
        protected List<string> _completeLevelWords = new List<string>();

        
        /// <summary>
        /// Subscriptions made here are removed in Dispose; the level itself is built later, when
        /// LevelLoaded is raised.
        /// </summary>
        public virtual void Initialize()
        {
            m_dataManager.LevelLoaded += MDataManagerOnLevelLoaded;

            m_signalBus.Subscribe<LoadNexLevelSignal>(LoadNext);

            _gameUiView.ShowPveUi(true);
            
            
            Debug.LogError("Init crossword controller");
        }

        public virtual void Start()
        {
            LoadLevelData();
        }

        /// <summary>
        /// Being async void, the caller cannot await it; building the field happens in the
        /// LevelLoaded handler rather than here.
        /// </summary>
        public virtual async void LoadLevelData()
        {
            await m_dataManager.LoadLevel();
        }

        /// <summary>
        /// Order matters: StartNewGame builds the grid and restores the save before the turn event,
        /// the world unlock and GameStartEvent listeners run.
        /// </summary>
        private void MDataManagerOnLevelLoaded()
        {
            StartNewGame();
            OnStartFinished();
            OnGameStartEvent();
        }

        protected virtual void OnStartFinished()
        {
            Debug.Log("Start finished");
            OnPlayerTurnEvent(IsPlayerTurn, false);
            // Unlocks the world that contains the current level when its Id is above the stored
            // UnlockWorld, e.g. stored 2 with the level in world 3 stores 3 and shows the hooray
            // popup; reaching an already unlocked world changes nothing.
            var worldData = _progressModel.WorldWithLevelIndex(_playerProfile.CurrentLevel);
            var nextWorldIndex = worldData.Id;
            if (nextWorldIndex > _playerProfile.UnlockWorld)
            {
                _playerProfile.UnlockWorld = nextWorldIndex;
                m_signalBus.Fire<HoorayPopupSignal>();
            }
            
            _gameUiView.SetPvpTurnActive();
        }

        /// <summary>
        /// Clears the same state as Reset and detaches the handlers added in Initialize.
        /// </summary>
        public virtual void Dispose()
        {
            _letterCrosswordList.Clear();
            m_words.Clear();
            _crosswordsLettersDictionary.Clear();
            _collectedWords.Clear();
            _completeLevelWords.Clear();
            
            m_dataManager.LevelLoaded -= MDataManagerOnLevelLoaded;

            m_signalBus.Unsubscribe<LoadNexLevelSignal>(LoadNext);

            Debug.LogError("Crossword Controller dispose");
        }

        /// <summary>
        /// Steps run in dependency order: pooled tiles from the last level are recycled and all
        /// word state cleared before GenerateField spawns new tiles, and the save is applied only
        /// after the grid exists because it indexes into it.
        /// </summary>
        public virtual void StartNewGame()
        {
            Debug.LogError("Start New Game");
            
            Singleton<PrefabManager>.Instance.RecycleAll();
            
            Reset();
            _selectedWordController.Reset();
            m_selectorController.Reset();
            
            GenerateField();
            m_selectorController.StartGame();
            
            LoadCurrentLevelSave();

            // The translated text is used as a format string with the current level number as its
            // argument.
            var title = LocalizationManager.GetTranslation("game_screen_title_pve");
            
            _gameUiView.SetLevelName(string.Format(title,_playerProfile.CurrentLevel));
        }

        
        /// <summary>
        /// Always the player's turn here; assignments are ignored.
        /// </summary>
        public virtual bool IsPlayerTurn
        {
            get => true;
            set { }
        }

        public event Action BonusWordOpenedEvent;

        public virtual bool IsMultiplayer => false;

        public virtual void CloseLevel()
        {
        }


        /// <summary>
        /// Sorts the live collected list in place and returns it rather than a copy, so callers see
        /// and can change controller state.
        /// </summary>
        public List<string> GetOpenedWords()
        {
            _collectedWords.Sort();
            return _collectedWords;
        }

        public List<string> GetCrosswordWords()
        {
            return _completeLevelWords;
        }

        /// <summary>
        /// The result keeps the level's word order, not the sorted order, and holds only bonus
        /// words the player has collected.
        /// </summary>
        public List<string> GetOpenedBonusWords()
        {
            _collectedWords.Sort();
            return m_dataManager.SelectedLevel.Words
                .Where(p => _collectedWords.Contains(p.Word) && p.IsBonus)
                .Select(p => p.Word)
                .ToList();
        }

        public Dictionary<string, WordInfo> GetWordsInfoDictionary()
        {
            return m_words;
        }

        public event Action GameStartEvent;

        

        public void HighlightEmptyTiles(bool state)
        {
            foreach (var letter in _letterCrosswordList)
            {
                letter.ShowBorder(state);
            }
        }

        /// <summary>
        /// Enough coins for the booster's price, or at least one owned booster, counts as
        /// available; otherwise the shop popup is requested and false returned, e.g. price 100 with
        /// 80 coins and none owned.
        /// </summary>
        public bool CheckBoosterAvailable(Enums.BoostersType type)
        {
            var hasBooster = (m_dataManager.CoinsCount >= _gameParams.GetBoosterPrice(type)) ||
                             _playerProfile.GetBoostersCount(type) > 0;
            if(!hasBooster)
                m_signalBus.Fire(new Signals.ShowShopPopupSignal(){sceneId = ScreenId.game_screen});
            return hasBooster;
        }

        public Enums.UseBoosterResponses UseBooster(Enums.BoostersType type)
        {
            // Checked before any coins are spent, so when every used tile is already opened or
            // hinted no booster charges anything.
            if (!_letterCrosswordList.Any(p => !p.IsHintOpened && !p.IsOpened))
            {
                return Enums.UseBoosterResponses.NoMoreLetters;
            }
            
            // A booster type not handled below leaves Undefined as the answer.
            var response = Enums.UseBoosterResponses.Undefined;
            switch (type)
            {
                case Enums.BoostersType.Hint:
                    response = UseHintBooster();
                    break;
                case Enums.BoostersType.MegaHint:
                    response = UseMegaHintBooster();
                    break;
                case Enums.BoostersType.TargetHint:
                    response = UseTargetHint();
                    break;
            }

            return response;
        }

        private Enums.UseBoosterResponses UseTargetHint()
        {
            if (_targetLetter == null || _targetLetter.IsOpened || _targetLetter.IsHintOpened)
            {
                return Enums.UseBoosterResponses.WrongTargetLetter;
            }

            // When SpentCoins returns false nothing is revealed.
            var spend = m_dataManager.SpentCoins(Enums.BoostersType.TargetHint, 0);
            if (!spend)
            {
                return Enums.UseBoosterResponses.NotEnoughCoins;
            }

            ShowHintLetter(_targetLetter);
            return Enums.UseBoosterResponses.Ok;
        }

        private Enums.UseBoosterResponses UseHintBooster()
        {
            var spend = m_dataManager.SpentCoins(Enums.BoostersType.Hint, 0);
            if (!spend)
            {
                return Enums.UseBoosterResponses.NotEnoughCoins;
            }
            
            return UseHint();
        }

        /// <summary>
        /// Reveals one random closed, unhinted tile without charging; returns NoMoreLetters when
        /// none is left.
        /// </summary>
        private Enums.UseBoosterResponses UseHint()
        {   
            var letterToShow = GetRandomHintLetter();
            if (letterToShow == null)
            {
                return Enums.UseBoosterResponses.NoMoreLetters;
            }
            
            ShowHintLetter(letterToShow);
            return Enums.UseBoosterResponses.Ok;
        }
        
        private Enums.UseBoosterResponses UseMegaHintBooster()
        {
            var spend = m_dataManager.SpentCoins(Enums.BoostersType.MegaHint, 0);
            if (!spend)
            {
                return Enums.UseBoosterResponses.NotEnoughCoins;
            }

            // Up to five hints: once tiles run out, the remaining calls return NoMoreLetters and
            // are ignored, and Ok is still returned since coins were spent, e.g. three tiles left
            // gives three reveals.
            for (int i = 0; i < 5; i++)
            {
                UseHint();
            }

            return Enums.UseBoosterResponses.Ok;
        }

        /// <summary>
        /// Saving comes first so its check sees the tile's state before ShowHint runs.
        /// </summary>
        private void ShowHintLetter(Letter letter)
        {
            SaveOpenedHintLetterPosition(letter);
            letter.ShowHint();
        }
        
        /// <summary>
        /// Silent opening only marks the tile; the animated path also collects any crossing word
        /// this tile completes.
        /// </summary>
        private void OpenLetter(Letter letter, bool silent = false)
        {
            SaveOpenedLetterPosition(letter);
            if (silent)
            {
                letter.MarkLetterAsOpened();
                return;
            }
            letter.OpenLetterWithAnimation();

            var wordInfos = _crosswordsLettersDictionary[letter];
            foreach (var wordInfo in wordInfos)
            {
                if (WordIsCompleted(wordInfo))
                {
                    TryCollectWord(wordInfo.Word);
                }
            }
        }
        
        /// <summary>
        /// Only new hints are stored, so a tile already opened or hinted is not saved again.
        /// </summary>
        protected virtual void SaveOpenedHintLetterPosition(Letter letter)
        {
            if (!letter.IsHintOpened && !letter.IsOpened)
            {
                _playerProfile.AddHintedLetter(letter.GridPos);   
            }
        }
        
        protected virtual void SaveOpenedLetterPosition(Letter letter)
        {
            if (!letter.IsOpened)
            {
                _playerProfile.AddOpenedLetter(letter.GridPos);
            }
        }

        protected virtual void SaveOpenedWords(string word)
        {
            _playerProfile.CurrentLevelProgress.CollectedWords.Add(word);
        }
        
        /// <summary>
        /// UseHint treats a null result as no letters left.
        /// </summary>
        private Letter GetRandomHintLetter()
        {
            return _letterCrosswordList.FindAll(p => !p.IsOpened && !p.IsHintOpened).GetRandomVlue();
        }

        /// <summary>
        /// True only when every tile of the word is opened; hinted tiles do not count.
        /// </summary>
        private bool WordIsCompleted(WordInfo word)
        {
            List<Letter> listLetter = GetLettersForWord(word.Word);
            foreach (var letter in listLetter)
            {
                if(!letter.IsOpened)
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Unknown words are ignored and bonus words are collected without touching the grid. For
        /// crossword words, the word's own tiles are opened first through TryCollectWord, so the
        /// crossing-word check that follows sees them opened and collects any other word those
        /// tiles finish.
        /// </summary>
        public virtual void TrySelectWord(string word)
        {
            if(!m_words.ContainsKey(word))
                return;

            Debug.Log("Selected word "+ word+ " found");
            if (m_words[word].IsBonus)
            {
                TryCollectWord(word);
                return;
            }
            
            List<Letter> selectedLetters = GetLettersForWord(word);
            TryCollectWord(word, selectedLetters);
          
            foreach (var letter in selectedLetters)
            {
                // Excludes the selected word, which was just collected.
                List<WordInfo> infos = _crosswordsLettersDictionary[letter].FindAll(p => p.Word != word);
                foreach (var info in infos)
                {
                    if(WordIsCompleted(info))
                        TryCollectWord(info.Word);
                }
            }

            selectedLetters.Clear();
        }

        /// <summary>
        /// Same position decoding as GetLettersForWord but keeps only unopened tiles; null for an
        /// unknown word.
        /// </summary>
        protected List<Letter> GetClosedLettersForWord(string word)
        {
            if(!m_words.ContainsKey(word))
                return null;

            var letters = new List<Letter>();
            
            foreach (var position in m_words[word].Positions)
            {
                var row = position/ m_dataManager.SelectedLevel.SizeX;
                var collum = position % m_dataManager.SelectedLevel.SizeX;
                if (!m_lettersCrossword[collum, row].IsOpened)
                {
                    letters.Add(m_lettersCrossword[collum, row]);
                }
            }

            return letters;
        }
        
        protected List<Letter> GetLettersForWord(string word)
        {
            if(!m_words.ContainsKey(word))
                return null;

            var letters = new List<Letter>();
            
            // Positions are row-major: with SizeX 5, position 13 gives row 2 and column 3, read as
            // m_lettersCrossword[3, 2].
            foreach (var position in m_words[word].Positions)
            {
                var row = position/ m_dataManager.SelectedLevel.SizeX;
                var collum = position % m_dataManager.SelectedLevel.SizeX;
                letters.Add(m_lettersCrossword[collum, row]);
            }

            return letters;
        }

        /// <summary>
        /// Runs before the word is added to _collectedWords, so a repeat selection shakes the tiles
        /// or the bonus star while a new one plays the collect animation toward the grid or the
        /// bonus-words button.
        /// </summary>
        private void AnimateCollectedWord(string word, List<Letter> list = null)
        {
            if (list != null)
            {
                if (_collectedWords.Contains(word))
                {
                    foreach (var letter in list)
                    {
                        letter.AnimateShake();
                    }
                }
                else
                {
                    _selectedWordController.Animate(list);
                }
            }

            if (m_words[word].IsBonus)
            {
                if (_collectedWords.Contains(word))
                {
                    _selectedWordController.AnimateShakeStar();
                }
                else
                {
                    _selectedWordController.AnimateWord(word, _gameUiView.GetBonusWordsButtonTransform);
                }
            }
        }
        
        /// <summary>
        /// Passes the number of tiles still closed to AddCoins, so it must run before those tiles
        /// open; each tile's coin flight starts 0.1 s after the previous one, e.g. three tiles at
        /// 0, 0.1 and 0.2 s.
        /// </summary>
        protected virtual void CollectCoinsForWord(string word)
        {
            Debug.LogError("Open golden words");
            var list = GetClosedLettersForWord(word);
            m_dataManager.AddCoins(Enums.AddCoinsType.OpenGoldenWord, list.Count);
            Debug.LogError(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].CollectCoins(_crosswordView.transform, _gameUiView.GetCoinsButtonTransfom, i* 0.1f);
            }
        }
        
        /// <summary>
        /// A word already collected only gets the repeat animation. Otherwise coins come first for
        /// payment words, then tile opening, then bookkeeping and the completion check. With a null
        /// list, as when crossing letters finish a word, its tiles get the open animation directly;
        /// with the traced list, those tiles are opened silently.
        /// </summary>
        protected virtual void TryCollectWord(string word, List<Letter> list = null)
        {
            AnimateCollectedWord(word, list);
         
            if (!_collectedWords.Contains(word))
            {
                if (m_words[word].IsPayment)
                {
                    CollectCoinsForWord(word);
                }
                
                if (list == null && !m_words[word].IsBonus)
                {
                    var letters = GetLettersForWord(word);
                    foreach (var letter in letters)
                    {
                        letter.OpenLetterWithAnimation();
                    }
                }
                
                if (list != null)
                {
                    foreach(var letter in list)
                    {
                        OpenLetter(letter, true);
                    }
                }
                
                // Added after the coin and opening steps and before SaveOpenedWords and
                // CheckLevelComplete, which needs this word present.
                _collectedWords.Add(word);
                
                if (m_words[word].IsBonus)
                {
                    OnBonusWordOpenedEvent();
                }

                
                
                SaveOpenedWords(word);

                CheckLevelComplete();
            }
        }

        /// <summary>
        /// Stops at the first required word not yet collected; bonus words play no part.
        /// </summary>
        private void CheckLevelComplete()
        {
            var complete = true;
            foreach (var word in _completeLevelWords)
            {
                if (!_collectedWords.Contains(word))
                {
                    complete = false;
                    break;
                }
            }

            if (complete)
            {
                OnLevelCompleted();
            }
        }
        
        /// <summary>
        /// Replaces the collected list with a copy of the saved one, reopens saved tiles without
        /// animation and re-shows saved hints; the final check completes the level straight away if
        /// the save already holds every required word.
        /// </summary>
        protected virtual void LoadCurrentLevelSave()
        {
            _collectedWords = _playerProfile.CurrentLevelProgress.CollectedWords.ToList();

            foreach (var opened in _playerProfile.CurrentLevelProgress.OpenedLetters)
            {
                m_lettersCrossword[(int) opened.x, (int) opened.y].OpenLetterSilent();
            }

            foreach (var opened in _playerProfile.CurrentLevelProgress.HintedLetters)
            {
                m_lettersCrossword[(int) opened.x, (int) opened.y].ShowHint();
            }

            CheckLevelComplete();
        }

        /// <summary>
        /// Sizes the view, then spawns one tile for every cell, row by row. Each word is cloned,
        /// and for premium players every non-bonus word becomes a payment word. Bonus words only
        /// enter m_words; the others place their characters on their tiles, register each tile once
        /// in the used-tile list and the crossing map, raise WordFoundEvent and join the required
        /// words.
        /// </summary>
        private void GenerateField()
        {
            _crosswordView.RecalculateSizes(m_dataManager.SelectedLevel.SizeX, m_dataManager.SelectedLevel.SizeY);
            
            
            m_lettersCrossword = new Letter[m_dataManager.SelectedLevel.SizeX, m_dataManager.SelectedLevel.SizeY];
            for (var row = 0; row < m_dataManager.SelectedLevel.SizeY; row++)
            {
                for (var collum = 0; collum < m_dataManager.SelectedLevel.SizeX; collum++)
                {
                    var letter = Singleton<PrefabManager>.Instance.Spawn<Letter>(PrefabType.AnimatedFlyingLetter, _crosswordView.Content);
                    letter.Reinit(_crosswordView.Content, collum, row);
                    m_lettersCrossword[collum, row] = letter;
                }
            }

            m_words.Clear();
            foreach (var wordInfo in m_dataManager.SelectedLevel.Words)
            {
                var word = wordInfo.Clone();
                if (_playerProfile.isPremium && !word.IsBonus)
                {
                    word.IsPayment = true;
                }
                m_words.Add(word.Word, word.Clone());
                if(word.IsBonus) continue;
                var currentEntry = 0;
                foreach (var position in word.Positions)
                {
                    var row = position/ m_dataManager.SelectedLevel.SizeX;
                    var collum = position % m_dataManager.SelectedLevel.SizeX;
                    // currentEntry walks the word's characters in step with its positions, so the
                    // n-th position gets the n-th character; a crossing tile is set again by each
                    // word that uses it.
                    m_lettersCrossword[collum, row].SetLetter(word.Word[currentEntry++], new Vector2(collum, row), word.IsPayment);
                    if (!_letterCrosswordList.Contains(m_lettersCrossword[collum, row]))
                    {
                        _letterCrosswordList.Add(m_lettersCrossword[collum, row]);
                    }

                    if (!_crosswordsLettersDictionary.ContainsKey(m_lettersCrossword[collum, row]))
                    {
                        _crosswordsLettersDictionary.Add(m_lettersCrossword[collum, row], new List<WordInfo>());
                    }

                    if (!_crosswordsLettersDictionary[m_lettersCrossword[collum, row]].Contains(word))
                    {
                        _crosswordsLettersDictionary[m_lettersCrossword[collum, row]].Add(word);
                    }
                }
                
                OnWordFoundEvent(word);
                _completeLevelWords.Add(word.Word);
            }
        }

        /// <summary>
        /// Shows definitions only for collected words that pass through the tapped tile.
        /// </summary>
        public void LetterOnOnClick(Letter letter)
        {
            var words = _crosswordsLettersDictionary[letter].Where(p => _collectedWords.Contains(p.Word)).Select(p=>p.Word).ToList();
            OnShowDefinitions(words);
        }

        private void OnShowDefinitions(List<string> words)
        {
            // Copies the list and dictionary so receivers do not share the controller's
            // collections.
            m_signalBus.Fire(new ShowDefinitionsForWords()
            {
                CollectedWords = words.ToList(),
                CrosswordsWordsDictionary = m_words.ToDictionary(k=>k.Key, v=>v.Value)
            });
        }

        private void Reset()
        {
            _letterCrosswordList.Clear();
            m_words.Clear();
            _crosswordsLettersDictionary.Clear();
            _collectedWords.Clear();
            _completeLevelWords.Clear();
        }

        /// <summary>
        /// Exp is the total character count of all collected words, bonus included: "CAT", "DOG"
        /// and bonus "ANT" give 9. It also stores the collected words in the profile and switches
        /// the UI to its finished state, so each call repeats those effects.
        /// </summary>
        protected virtual Signals.LevelCompletedSignal CalculateRewards()
        {
            var wordsBonus = _collectedWords.FindAll(p => m_words[p].IsBonus).Count;
            var exp = _collectedWords.Sum(p => p.Length);

            _playerProfile.AddCollectedWords(_collectedWords);

            _gameUiView.SetLevelFinishedUiState();

            return new Signals.LevelCompletedSignal()
            {
                GameType = Enums.GameType.Pve,
                LevelExp = exp,
                LevelBonusWordsFound = wordsBonus,
                LevelReward = m_dataManager.GetRewards(),
                CrosswordsWordsDictionary = m_words.ToDictionary(p => p.Key, v => v.Value),
                CollectedWords = _collectedWords.ToList(),
            };
        }

        /// <summary>
        /// LevelCompleted listeners run before the reward signal is built and fired.
        /// </summary>
        protected virtual void OnLevelCompleted()
        {   
            LevelCompleted?.Invoke();

            m_signalBus.Fire(CalculateRewards());
        }

        /// <summary>
        /// Only asks the data manager for the next level; rebuilding is left to the LevelLoaded
        /// handler.
        /// </summary>
        public virtual async void LoadNext()
        {
            await m_dataManager.SelectNextLevel();
        }

        protected virtual void OnWordFoundEvent(WordInfo e)
        {
            WordFoundEvent(this, e);
        }

        /// <summary>
        /// Nothing is checked here; UseTargetHint validates the tile when the booster is used.
        /// </summary>
        public void SetTargetLetter(Letter letter)
        {
            _targetLetter = letter;
        }
        
        protected void OnPlayerTurnEvent(bool isPlayerTurn, bool gameFinished)
        {
            PlayerTurnEvent?.Invoke(isPlayerTurn,gameFinished);
        }

        protected virtual void OnBonusWordOpenedEvent()
        {
            BonusWordOpenedEvent?.Invoke();
        }

        protected virtual void OnGameStartEvent()
        {
            GameStartEvent?.Invoke();
        }
    }
}
