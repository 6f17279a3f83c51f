using System;
using System.Collections.Generic;
using System.Linq;
using Models;
using ScriptableObjects;
using UnityEngine;
using Zenject;

namespace Crossword
{
    /// <summary>
    /// Everything kept about the player. It is saved with JsonUtility, so whatever must persist is
    /// a public field; dates are kept as ticks.
    /// </summary>
    [Serializable]
    public class PlayerProfile
    {
        [Inject] private PlayerRanksData _playerRanksData;

        public string Name;
        public string UserId;
        public string AvatarUrl;
        public string FirebaseToken;
        public string ShortLink;
        public string ServerUrl;

        /// <summary>
        /// LevelId of the level being played; OpenedLevelIndex is the highest unlocked one.
        /// </summary>
        public int CurrentLevel = 1;
        public int OpenedLevelIndex = 1;
        public int UnlockWorld = 1;
        public bool TutorialFinished;
        public bool TutorialInviteSent;
        public LevelProgress CurrentLevelProgress = new LevelProgress();
        public List<string> CollectedWords = new List<string>();

        public int Coins;
        public int BoosterHint;
        public int BoosterTarget;
        public int BoosterMega;
        public int CoinsForWideo;
        public bool isPremium;
        public bool ADSEnabled = true;

        /// <summary>
        /// Rank and its total experience.
        /// </summary>
        public int Level = 1;
        public int Experience;

        public int PveWinCount;
        public int PvpWinCount;
        public int PvpBotGames;
        public int PvpFriendGames;
        public int OnlineVictories;
        public int TournamentWins;
        public int SessionCount;
        public int SecondOnFirstWeek;
        public int DayOneTime;
        public long FirstStartDateTicks;
        public long DailyDateTicks;

        public bool MusicEnabled = true;
        public bool SoundsEnabled = true;
        public bool VibrationsEnabled = true;
        public bool NotificationsEnabled = true;
        public bool ShareLinkWithPopup = true;

        public List<ActiveGameModel> OnlineGamesList = new List<ActiveGameModel>();
        public List<SavedPvpGame> SavedPvpGames = new List<SavedPvpGame>();

        /// <summary>
        /// The crossword of the open online game; not saved.
        /// </summary>
        public LevelInfo CurrentOnlineLevel { get; set; }

        public DateTime FirstStartDate => new DateTime(FirstStartDateTicks, DateTimeKind.Utc);

        public DateTime DailyDate
        {
            get => new DateTime(DailyDateTicks, DateTimeKind.Utc);
            set => DailyDateTicks = value.Ticks;
        }

        public int PlayerRatingLevel => Level;

        public float PlayerExpProgress => _playerRanksData.GetLevelProgress(Level, Experience);

        public void SetTutorialFinished(int level)
        {
            TutorialFinished = true;
        }

        public void AddOpenedLetter(Vector2 gridPos)
        {
            CurrentLevelProgress.OpenedLetters.Add(gridPos);
        }

        public void AddHintedLetter(Vector2 gridPos)
        {
            CurrentLevelProgress.HintedLetters.Add(gridPos);
        }

        /// <summary>
        /// Adds the words not yet in the list.
        /// </summary>
        public void AddCollectedWords(List<string> words)
        {
            CollectedWords.AddRange(words.Distinct().Where(p => !CollectedWords.Contains(p)).ToList());
        }

        public int GetBoostersCount(Enums.BoostersType type)
        {
            switch (type)
            {
                case Enums.BoostersType.Hint:
                    return BoosterHint;
                case Enums.BoostersType.MegaHint:
                    return BoosterMega;
                case Enums.BoostersType.TargetHint:
                    return BoosterTarget;
            }

            return 0;
        }

        public void UpdateCurrentGameList(List<ActiveGameModel> games)
        {
            OnlineGamesList = new List<ActiveGameModel>(games);
        }

        public void RemoveOnlineGame(string gameId)
        {
            OnlineGamesList.RemoveAll(p => p.GameId == gameId);
            SavedPvpGames.RemoveAll(p => p.GameId == gameId);
        }

        public bool ContainsLevel(string guid)
        {
            return GetLevelFromCache(guid) != null;
        }

        /// <summary>
        /// Null when the game's crossword is not kept; a reloaded save gives an empty level then.
        /// </summary>
        public LevelInfo GetLevelFromCache(string guid)
        {
            var level = GetSavedGameWithId(guid)?.Level;
            return level?.Words == null || level.Words.Count == 0 ? null : level;
        }

        public void AddOnlineCrossword(string guid, LevelInfo level)
        {
            GetOrAddSavedGame(guid).Level = level;
        }

        public SavedPvpGame GetSavedGameWithId(string gameId)
        {
            return SavedPvpGames.Find(p => p.GameId == gameId);
        }

        public int GetBonusWordsCollectedInPvpWithId(string gameId)
        {
            return GetSavedGameWithId(gameId)?.BonusWords.Count ?? 0;
        }

        public List<Vector2> GetOpenedHintsForPvpGame(string gameId)
        {
            return GetSavedGameWithId(gameId)?.HintedLetters;
        }

        public void AddOnlineHintedLetter(string gameId, Vector2 gridPos)
        {
            GetOrAddSavedGame(gameId).HintedLetters.Add(gridPos);
        }

        private SavedPvpGame GetOrAddSavedGame(string gameId)
        {
            var game = GetSavedGameWithId(gameId);
            if (game == null)
            {
                game = new SavedPvpGame {GameId = gameId};
                SavedPvpGames.Add(game);
            }

            return game;
        }
    }

    /// <summary>
    /// Progress on the level being played, kept so a level goes on where it was left.
    /// </summary>
    [Serializable]
    public class LevelProgress
    {
        /// <summary>
        /// The level this progress belongs to.
        /// </summary>
        public int LevelIndex;
        public List<string> CollectedWords = new List<string>();
        public List<Vector2> OpenedLetters = new List<Vector2>();
        public List<Vector2> HintedLetters = new List<Vector2>();

        public void Clear()
        {
            CollectedWords.Clear();
            OpenedLetters.Clear();
            HintedLetters.Clear();
        }
    }

    /// <summary>
    /// What is kept of an online game: its crossword, the bonus words found and the hinted cells.
    /// </summary>
    [Serializable]
    public class SavedPvpGame
    {
        public string GameId;
        public LevelInfo Level;
        public List<string> BonusWords = new List<string>();
        public List<Vector2> HintedLetters = new List<Vector2>();

        public void AddBonusWord(string word)
        {
            if (!BonusWords.Contains(word))
                BonusWords.Add(word);
        }
    }
}
