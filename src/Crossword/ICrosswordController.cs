/*
 * Contract for a crossword game controller that inherits Zenject's IInitializable and the standard
 * IDisposable, so a container can drive its Initialize and Dispose. Callers start or load games,
 * select words, pick target letters and use boosters. Turn changes, definitions, bonus words and
 * game start reach listeners through events.
 */
using System;
using System.Collections.Generic;
using Enums;
using Zenject;

namespace Crossword
{
    public interface ICrosswordController : IInitializable, IDisposable
    {
        void Start();
        void TrySelectWord(string selectedWord);

        event Action<List<string>> ShowDefinitions;
        event Action<bool, bool> PlayerTurnEvent;

        void LoadNext();
        void SetTargetLetter(Letter letter);
        UseBoosterResponses UseBooster(BoostersType type);
        bool CheckBoosterAvailable(BoostersType type);
        void StartNewGame();
        bool IsPlayerTurn { get; }
        event Action BonusWordOpenedEvent;
        void CloseLevel();
        void LetterOnOnClick(Letter letter);
        List<string> GetOpenedWords();
        List<string> GetOpenedBonusWords();
        Dictionary<string, WordInfo> GetWordsInfoDictionary();
        event Action GameStartEvent;
        void HighlightEmptyTiles(bool state);
    }
}
