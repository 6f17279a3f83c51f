/*
 * Runs a turn-based two-player crossword on top of the base crossword controller, mirroring the
 * current online game held by MultiplayerManager onto the board. Initialize subscribes to the
 * manager's update events and the ChangePvpLevelSignal, then Init records the game id and fills
 * the status UI and both avatars; Dispose removes the same subscriptions. Each update for the
 * tracked game rebuilds the grid from the server's opened words, replays the last answered word
 * and fires the completion signal once the game is finished. Local guesses are sent through
 * MakeTurn, whose callback applies coins, bonus-word saving and turn state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using Services;
using Signals;
using UI.Managers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Models;

namespace Crossword
{
    public class MultiplayerCrosswordController : CrosswordController
    {
        [Inject] private MultiplayerManager _multiplayerManager;
        [Inject] private SignalBus _signalBus;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private FileManager _fileManager;
        [Inject] private InternetManager _internetManager;
        [Inject] private AnalyticsManager analyticsManager;

        public override bool IsMultiplayer { get { return true; } }

        /// <summary>
        /// With no current online game this returns true, so input is treated as the local player's
        /// turn; otherwise it mirrors the game model.
        /// </summary>
        public override bool IsPlayerTurn 
        {
            get
            {
                bool val = true;
                if (_multiplayerManager.GetCurrentOnlineGame() != null)
                {
                    val = _multiplayerManager.GetCurrentOnlineGame().IsPlayerTurn;
                }

                return val;
            }
        }

        /// <summary>
        /// Set in Init. Updates for any other game id are ignored, and hinted letters are saved and
        /// restored under this id.
        /// </summary>
        private string _currentGameId;

        /// <summary>
        /// Base setup runs first, and Init follows the subscriptions. Init reads GameId from the
        /// current online game without a null check, so a game must already be selected here.
        /// </summary>
        public override void Initialize()
        {
            Debug.LogError("Init multiplayer crossword controller");
            base.Initialize();

            _multiplayerManager.GamesListUpdateEvent += MultiplayerManagerOnGamesListUpdateEvent;
            _multiplayerManager.CurrentGameUpdateEvent += MultiplayerManagerOnCurrentGameUpdateEvent;

            _signalBus.Subscribe<ChangePvpLevelSignal>(SwitchPvpGame);
            Init();
        }

        /// <summary>
        /// Null games and games other than the tracked one are ignored. For the tracked game the
        /// board is always rebuilt and completion checked. The last move is replayed only when the
        /// update hands the turn to the local player.
        /// </summary>
        private void MultiplayerManagerOnCurrentGameUpdateEvent()
        {
            if (_multiplayerManager.GetCurrentOnlineGame() == null)
            {
                return;
            }

            if (_multiplayerManager.GetCurrentOnlineGame().GameId == _currentGameId)
            {
                UpdateBoard();

                if (_multiplayerManager.GetCurrentOnlineGame().IsPlayerTurn)
                {
                    OnPlayerTurnEvent(IsPlayerTurn, _multiplayerManager.GetCurrentOnlineGame().IsFinished);
                    if (IsPlayerTurn && !_multiplayerManager.GetCurrentOnlineGame().IsFinished)
                    {
                        _gameUiView.SetPvpTurnActive();
                    }


                    UpdatedLastTurn();
                }

                CheckLevelFinished();
            }
        }

        /// <summary>
        /// Init runs before Start so that _currentGameId points at the newly selected game before
        /// the level starts and updates arrive.
        /// </summary>
        private void SwitchPvpGame(ChangePvpLevelSignal obj)
        {
            Debug.LogError("Switch game");
            _gameUiView.ShowPvpAdapter(false, true);
            Init();
            Start();
        }

        /// <summary>
        /// The turn UI is set active on the local player's turn and finished on the opponent's
        /// turn. Neither is set once the game is finished.
        /// </summary>
        protected override void OnStartFinished()
        {
            Debug.Log("Start finished");
            analyticsManager.pvp_level_start();

            OnBonusWordOpenedEvent();

            OnPlayerTurnEvent(IsPlayerTurn, true);
            if (_multiplayerManager.GetCurrentOnlineGame() != null)
            {
                if (IsPlayerTurn && !_multiplayerManager.GetCurrentOnlineGame().IsFinished)
                {
                    _gameUiView.SetPvpTurnActive();
                }

                if (!IsPlayerTurn && !_multiplayerManager.GetCurrentOnlineGame().IsFinished)
                {
                    _gameUiView.SetPvpTurnFinished();
                }
            }
        }

        /// <summary>
        /// After the base start, the last answered word is replayed, and a game that is already
        /// finished completes at once.
        /// </summary>
        public override void StartNewGame()
        {
            base.StartNewGame();
            UpdatedLastTurn();
            CheckLevelFinished();
        }

        /// <summary>
        /// An empty AnsweredWord skips the animation. A bonus word flies to the bonus-words button.
        /// Otherwise each grid letter recolours over 0.25 s with a 0.2 s stagger: for a five-letter
        /// word the delays are 0, 0.2, 0.4, 0.6 and 0.8 s. The colour is red when it is now the
        /// local player's turn and blue otherwise.
        /// </summary>
        private void UpdatedLastTurn()
        {
            Debug.LogError("Show Last Turn");
            if (!string.IsNullOrEmpty(_multiplayerManager.GetCurrentOnlineGame().AnsweredWord))
            {
                if (m_words[_multiplayerManager.GetCurrentOnlineGame().AnsweredWord].IsBonus)
                {
                    _selectedWordController.AnimateWord(_multiplayerManager.GetCurrentOnlineGame().AnsweredWord,
                        _gameUiView.GetBonusWordsButtonTransform);
                }
                else
                {
                    var list = GetLettersForWord(_multiplayerManager.GetCurrentOnlineGame().AnsweredWord);
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i].AnimateColor(_multiplayerManager.GetCurrentOnlineGame().IsPlayerTurn? Color.red : Color.blue, 0.25f)
                            .SetDelay(i * 0.2f);
                    }
                }
            }

            if (!_multiplayerManager.GetCurrentOnlineGame().IsFinished)
            {
                _gameUiView.ShowPlayerUi(IsPlayerTurn);
            }
        }

        /// <summary>
        /// Nothing happens until the model reports IsFinished.
        /// </summary>
        private void CheckLevelFinished()
        {
            var model = _multiplayerManager.GetCurrentOnlineGame();

            if (!model.IsFinished)
            {
                return;
            }

            Debug.LogError("Game Finished");

            OnLevelComplete(model);
        }

        /// <summary>
        /// The signal carries a clone of the model plus a new dictionary and a new list built from
        /// the words. Listeners therefore hold collections separate from m_words and
        /// _collectedWords. Afterwards the collected words are merged into the profile, the manager
        /// is told of completion and the UI switches to its finished state.
        /// </summary>
        private void OnLevelComplete(ActiveGameModel model)
        {
            _signalBus.Fire(new LevelCompletedSignal()
            {
                GameType = Enums.GameType.Pvp,
                LevelExp = model.PlayerScore,
                LevelOtherExp = model.OtherPlayerScore,
                LevelBonusWordsFound = _playerProfile.GetBonusWordsCollectedInPvpWithId(model.GameId),
                OtherPlayerLevel = model.OtherPlayerLevel,
                AvatarUrl = model.OtherPlayerAvatar,
                Model = model.Clone(),
                CrosswordsWordsDictionary = m_words.ToDictionary(p => p.Key, v => v.Value),
                CollectedWords  = _collectedWords.ToList()
            });
            _playerProfile.AddCollectedWords(_collectedWords);
            _multiplayerManager.OnGameComplete();
            _gameUiView.SetLevelFinishedUiState();
        }

        /// <summary>
        /// Both avatars are loaded through callbacks, so they may appear after the rest of the
        /// status UI.
        /// </summary>
        private void Init()
        {
            _currentGameId = _multiplayerManager.GetCurrentOnlineGame().GameId;
            _gameUiView.UpdateWithGameStatus(_multiplayerManager.GetCurrentOnlineGame(), _playerProfile);
            _gameUiView.ShowPveUi(false);
            _fileManager.LoadFirebaseImage(_playerProfile.AvatarUrl, _gameUiView.SetPlayerAvatar);
            _fileManager.LoadFirebaseImage(_multiplayerManager.GetCurrentOnlineGame().OtherPlayerAvatar, _gameUiView.SetOtherPlayerAvatar);
        }

        /// <summary>
        /// CloseLevel also closes the manager's current game. The unsubscriptions mirror those made
        /// in Initialize.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            CloseLevel();
            _gameUiView = null;
            _multiplayerManager.GamesListUpdateEvent -= MultiplayerManagerOnGamesListUpdateEvent;
            _multiplayerManager.CurrentGameUpdateEvent -= MultiplayerManagerOnCurrentGameUpdateEvent;

            _signalBus.Unsubscribe<ChangePvpLevelSignal>(SwitchPvpGame);
        }

        private void MultiplayerManagerOnGamesListUpdateEvent()
        {

        }

        /// <summary>
        /// The status UI is refreshed before the grid is rebuilt from the model.
        /// </summary>
        private void UpdateBoard()
        {
            Debug.LogError("UpdateBoard " + _multiplayerManager.GetCurrentOnlineGame().GameId);

            _gameUiView.UpdateWithGameStatus(_multiplayerManager.GetCurrentOnlineGame(), _playerProfile);

            LoadCurrentLevelSave();
        }

        /// <summary>
        /// Because the method is async void, the caller cannot await it and it returns before the
        /// online game has finished loading.
        /// </summary>
        public override async void LoadLevelData()
        {
            await m_dataManager.LoadOnlineGame();
        }

        /// <summary>
        /// Every letter is reset first, so letters not in the server's OpenedWords close again.
        /// _collectedWords is then replaced by the server list. Afterwards the butterfly letter is
        /// marked and the hints stored for this game are shown again.
        /// </summary>
        protected override async void LoadCurrentLevelSave()
        {
            foreach (Letter letter in m_lettersCrossword)
            {
                letter.Reset();
            }
            _collectedWords = _multiplayerManager.GetCurrentOnlineGame().OpenedWords.ToList();
            OpenWords();
            if (_multiplayerManager.GetCurrentOnlineGame().ButterflyPosition != null)
            {
                // X is the column and Y the row, matching the order of m_lettersCrossword.
                SetSpecial(m_lettersCrossword[_multiplayerManager.GetCurrentOnlineGame().ButterflyPosition.X, _multiplayerManager.GetCurrentOnlineGame().ButterflyPosition.Y]);
            }

            var openedHints = _playerProfile.GetOpenedHintsForPvpGame(_currentGameId);
            // Positions come from letter.GridPos via SaveOpenedHintLetterPosition. A null list is
            // skipped.
            openedHints?.ForEach(pos => m_lettersCrossword[(int)pos.x, (int)pos.y].ShowHint());
        }

        private void SetSpecial(Letter letter)
        {
            letter.SetSpecial();
        }

        /// <summary>
        /// Bonus words are skipped, so only words placed on the grid open letters.
        /// </summary>
        private void OpenWords()
        {
            foreach (string word in _collectedWords)
            {
                if (m_words[word].IsBonus)
                    continue;

                List<Letter> list = GetLettersForWord(word);
                foreach (Letter item in list)
                {
                    item.OpenLetterSilent();
                }
            }
        }

        public override void CloseLevel()
        {
            base.CloseLevel();
            _multiplayerManager.CloseGame();
        }

        public override void LoadNext()
        {
        }

        /// <summary>
        /// Nothing happens while offline. A repeated word shakes its grid letters when a letter
        /// list was passed, or shakes the star for a repeated bonus word.
        /// </summary>
        protected override void TryCollectWord(string word, List<Letter> list = null)
        {
            if (!_internetManager.CheckInternetConnection())
            {
                return;
            }
            if (_collectedWords.Contains(word))
            {
                if (list != null)
                {
                    GetLettersForWord(word).ForEach(p => { p.AnimateShake(); });
                }
                else if(m_words[word].IsBonus)
                {
                    _selectedWordController.AnimateShakeStar();
                }
            }
            else if(!_collectedWords.Contains(word))
            {
                // A new word is added locally, and the turn UI is marked finished before the
                // server replies.
                Debug.LogError(word);
                _collectedWords.Add(word);
                _gameUiView.SetPvpTurnFinished();
                int paymentLettersCounter = 0;
                // The callback reads word flags from this copy taken at guess time rather than
                // from m_words as it is when the reply arrives.
                var dictionaryClone = m_words.ToDictionary(p => p.Key, v => v.Value);

                // The closed-letter count is taken before the turn is sent. A golden word with 3
                // of its 5 letters still closed therefore passes 3 to AddCoins in the callback.
                if (dictionaryClone[word].IsPayment)
                {
                    CollectCoinsForWord(word);
                    paymentLettersCounter = GetClosedLettersForWord(word).Count;
                }

                // Turn state is applied only if the reply's game is still the current one. A reply
                // that arrives after the player switches games leaves the new game's turn UI
                // alone.
                _multiplayerManager.MakeTurn(word, model =>
                {
                    OnBonusWordOpenedEvent();
                    if (dictionaryClone[word].IsPayment)
                    {
                        m_dataManager.AddCoins(Enums.AddCoinsType.OpenGoldenWord, paymentLettersCounter);
                    }

                    if (dictionaryClone[word].IsBonus)
                    {
                        // The bonus word is recorded on the saved game matching the reply's game
                        // id. It is skipped if no such save exists.
                        var savedGame = _playerProfile.GetSavedGameWithId(model.ActiveGame.GameId);
                        savedGame?.AddBonusWord(word);
                    }

                    if (model != null && _multiplayerManager.GetCurrentOnlineGame() != null && model.ActiveGame.GameId == _multiplayerManager.GetCurrentOnlineGame().GameId)
                    {
                        OnPlayerTurnEvent(model.ActiveGame.IsPlayerTurn, model.ActiveGame.IsFinished);
                    }
                },
                dictionaryClone[word].IsPayment);
                if (list != null)
                {
                    _selectedWordController.Animate(GetLettersForWord(word));
                }
                
                if (dictionaryClone[word].IsBonus)
                {
                    _selectedWordController.AnimateWord(word, _gameUiView.GetBonusWordsButtonTransform);
                }

                // This is also called in the MakeTurn callback, so the bonus-word state refreshes
                // both now and after the server replies.
                OnBonusWordOpenedEvent();
            }
        }

        /// <summary>
        /// Coins from each still-closed letter fly from the crossword view to the coins button,
        /// each starting 0.1 s after the previous one.
        /// </summary>
        protected override void CollectCoinsForWord(string word)
        {
            Debug.LogError("Open golden words");

            var list = GetClosedLettersForWord(word);
            Debug.LogError(list.Count);

            for (int i = 0; i < list.Count; i++)
            {
                list[i].CollectCoins(_crosswordView.transform,
               _gameUiView.GetCoinsButtonTransfom,
               i * 0.1f);
            }
        }

        protected override void SaveOpenedWords(string word)
        {
        }

        protected override void SaveOpenedLetterPosition(Letter letter)
        {
        }

        protected override void OnLevelCompleted()
        {
        }

        protected override void OnWordFoundEvent(WordInfo e)
        {

        }

        /// <summary>
        /// Only letters that are neither hinted nor opened are stored, so repeat hints add no extra
        /// entry for this game.
        /// </summary>
        protected override void SaveOpenedHintLetterPosition(Letter letter)
        {
            if (!letter.IsHintOpened && !letter.IsOpened)
            {
                _playerProfile.AddOnlineHintedLetter(_currentGameId, letter.GridPos);
            }
        }
    }
}
