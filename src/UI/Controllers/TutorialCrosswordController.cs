/*
 * Specialises CrosswordController for the tutorial level. The tutorial manager decides which word
 * the player must find next, and this class shows a tooltip, a finger animation and guide lines
 * over that word's letters. _currentWord is the shared state: each new word condition sets it, and
 * the end of the scenario clears it. The typing handlers hide or replay the finger depending on
 * it. The tutorial manager filters word selection, and reward data is marked as tutorial.
 */
using Crossword;
using Crossword.Selector;
using Services;
using Signals;
using UI.Managers;
using UnityEngine;
using Zenject;

namespace UI.Controllers
{
    public class TutorialCrosswordController : CrosswordController
    {
        [Inject] private TutorialManager _tutorialManager;
        [Inject] private SelectorController _selectorController;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private PopupManager _popupManager;
        [Inject] private AnalyticsManager analyticsManager;

        private string _currentWord;
        private bool _tutorialActive;

        /// <summary>
        /// Analytics step counter starting at 1. It is reported and advanced on Initialize and on
        /// each new word, and reported without advancing when rewards are calculated. Example:
        /// Initialize sends 1, two words send 2 and 3, and the rewards send 4.
        /// </summary>
        private int step = 1;
        public override void Initialize()
        {
            base.Initialize();

            analyticsManager.tutorial_step_complete(step++);
            
            _tutorialManager.NewTutorialWordCondition += TutorialManagerOnNewTutorialWordCondition;
            _tutorialManager.TutorialScenarioFinishedEvent += TutorialManagerOnTutorialScenarioFinishedEvent;

            _selectedWordController.TypingStartEvent += SelectedWordControllerOnTypingStartEvent;
            _selectedWordController.TypingFinishEvent += SelectedWordControllerOnTypingFinishEvent;

            // Clears saved progress for the current level so that no earlier progress carries into
            // the tutorial.
            _playerProfile.CurrentLevelProgress.Clear();
        }

        public override void Dispose()
        {
            base.Dispose();

            _tutorialManager.NewTutorialWordCondition -= TutorialManagerOnNewTutorialWordCondition;
            _tutorialManager.TutorialScenarioFinishedEvent -= TutorialManagerOnTutorialScenarioFinishedEvent;

            _selectedWordController.TypingStartEvent -= SelectedWordControllerOnTypingStartEvent;
            _selectedWordController.TypingFinishEvent -= SelectedWordControllerOnTypingFinishEvent;
        }

        private void SelectedWordControllerOnTypingFinishEvent()
        {
            // With no active tutorial word there is nothing to point at, so the finger stays
            // hidden after typing ends.
            if (_currentWord == null)
            {
                return;
            }
            _gameUiView.TutorialFingerAnimator.ShowAnimator(true);
            _gameUiView.TutorialFingerAnimator.Animate(_selectorController.GetLettersForWord(_currentWord));
        }

        protected override void OnStartFinished()
        {
            base.OnStartFinished();
            AppodealManager.Instance.HideBanner();
        }

        private void SelectedWordControllerOnTypingStartEvent()
        {
            _gameUiView.TutorialFingerAnimator.ShowAnimator(false);
        }

        /// <summary>
        /// Empty override, so LoadNext does nothing during the tutorial.
        /// </summary>
        public override void LoadNext()
        {
        }

        private void TutorialManagerOnTutorialScenarioFinishedEvent()
        {
            _gameUiView.TutorialFingerAnimator.ShowAnimator(false);
            _gameUiView.TutorialFingerAnimator.ShowLines(null);
            _gameUiView.ShowTutorialTooltip(false, string.Empty, null);
            // Marks the tutorial done for the current level; clearing the word afterwards stops
            // later typing from bringing the finger back.
            _playerProfile.SetTutorialFinished(_playerProfile.CurrentLevel);
            _currentWord = null;
        }

        private void TutorialManagerOnNewTutorialWordCondition(string word)
        {
            analyticsManager.tutorial_step_complete(step++);
            _currentWord = word;
            _gameUiView.TutorialFingerAnimator.ShowAnimator(false);
            _gameUiView.TutorialFingerAnimator.ShowLines(null);
            // The localized text is a format string filled with the word in upper case inside a
            // rich-text color tag; the callback passed to the view starts the finger animation and
            // guide lines.
            _gameUiView.ShowTutorialTooltip(true, string.Format(I2.Loc.LocalizationManager.GetTranslation("tutorial_text"), $"<color=#ff5394> {word.ToUpper()}</color>"), () =>
            {
                _gameUiView.TutorialFingerAnimator.ShowAnimator(true);
                _gameUiView.TutorialFingerAnimator.Animate(_selectorController.GetLettersForWord(word));
                // Lines use _currentWord, which equals word unless another word condition arrives
                // before the tooltip callback runs.
                _gameUiView.TutorialFingerAnimator.ShowLines(_selectorController.GetLettersForWord(_currentWord));
            });
        }

        public override void StartNewGame()
        {
            base.StartNewGame();
            // The base game setup runs first; then the tutorial manager is asked to run the
            // scenario for the current level.
            _tutorialActive = _tutorialManager.RequestTutorial(_playerProfile.CurrentLevel);

            _gameUiView.ShowTutorialLayout();
        }

        public override void TrySelectWord(string word)
        {
            // Words the tutorial manager rejects never reach the base selection logic.
            if (_tutorialManager.RequestWord(word))
            {
                base.TrySelectWord(word);
            }
        }

        protected override LevelCompletedSignal CalculateRewards()
        {
            var data = base.CalculateRewards();
            // Flags the reward signal so that its consumers can tell a tutorial completion apart.
            data.Tutorial = true;
            
            analyticsManager.tutorial_step_complete(step);
            return data;
        }
    }
}
