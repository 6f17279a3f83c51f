using System;
using System.Collections.Generic;
using System.Linq;
using Crossword;
using Zenject;

namespace Services
{
    /// <summary>
    /// The guided tutorial: until it is finished, the level being played asks for its crossword
    /// words one at a time, in the order the level lists them.
    /// </summary>
    public class TutorialManager
    {
        [Inject] private DataManager _dataManager;
        [Inject] private PlayerProfile _playerProfile;

        private readonly Queue<string> _words = new Queue<string>();
        private string _requestedWord;

        public event Action<string> NewTutorialWordCondition = word => { };
        public event Action TutorialScenarioFinishedEvent = () => { };

        /// <summary>
        /// Starts the scenario for the loaded level and asks for its first word; false when that
        /// level has no tutorial.
        /// </summary>
        public bool RequestTutorial(int levelIndex)
        {
            _words.Clear();
            _requestedWord = null;
            var level = _dataManager.SelectedLevel;
            if (_playerProfile.TutorialFinished || level == null || level.LevelId != levelIndex)
                return false;

            foreach (var word in level.Words.Where(p => !p.IsBonus &&
                                                        !_playerProfile.CurrentLevelProgress.CollectedWords.Contains(p.Word)))
            {
                _words.Enqueue(word.Word);
            }

            return RequestNextWord();
        }

        /// <summary>
        /// True when the word may be played: any word while no scenario runs, else only the word
        /// asked for, which moves the scenario on.
        /// </summary>
        public bool RequestWord(string word)
        {
            if (_requestedWord == null)
                return true;
            if (word != _requestedWord)
                return false;

            if (!RequestNextWord())
                TutorialScenarioFinishedEvent();
            return true;
        }

        private bool RequestNextWord()
        {
            _requestedWord = _words.Count > 0 ? _words.Dequeue() : null;
            if (_requestedWord == null)
                return false;

            NewTutorialWordCondition(_requestedWord);
            return true;
        }
    }
}
