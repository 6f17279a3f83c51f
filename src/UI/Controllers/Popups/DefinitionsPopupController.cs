/*
 * Shows definitions for the words collected in a level. Two sources lead to the same handler: the
 * level-complete controller's ShowLevelCompleteDefinitions event and the ShowDefinitionsForWords
 * signal. The handler logs a dictionary-open event for the win screen. It then sorts the words and
 * passes them, with their WordInfo entries, to the popup view. Dispose closes any view still held
 * and unsubscribes from the controller's event.
 */
using System.Collections.Generic;
using Crossword;
using Enums;
using Services;
using Signals;
using UI.Managers;
using UI.View.Popups;
using UnityEngine;
using Zenject;

namespace UI.Controllers.Popups
{
    public class DefinitionsPopupController : IInitializable, System.IDisposable
    {
        [Inject] private DataManager            m_dataManager;
        [Inject] private PopupManager           m_popupManager;
        [Inject] private SignalBus              _signalBus;
        [Inject] private LevelCompletePopupController     _levelCompletePopupController;
        [Inject] private DefinitionsDictionary  m_definitionsDictionary;
        [Inject] private AnalyticsManager       analyticsManager;

        private DefinitionsPopupView            m_definitionsPopupView;

        private bool                            m_isLoading;

        public void Initialize()
        {
            _levelCompletePopupController.ShowLevelCompleteDefinitions += LevelCompletePopupControllerOnShowLevelCompleteDefinitions;
            _signalBus.Subscribe<ShowDefinitionsForWords>(OnShowDefinitionsSignal);
        }

        private void OnShowDefinitionsSignal(ShowDefinitionsForWords signal)
        {
            LevelCompletePopupControllerOnShowLevelCompleteDefinitions(signal.CollectedWords, signal.CrosswordsWordsDictionary);
        }
        private void LevelCompletePopupControllerOnShowLevelCompleteDefinitions(List<string> completedWords, Dictionary<string, WordInfo> wordsDictionary)
        {
            // An empty list returns before analytics or the view are touched, so nothing opens. A
            // null list would throw here.
            if (completedWords.Count == 0)
            {
                return;
            }
            analyticsManager.dictionary_open(ScreenId.win_screen);
            m_definitionsPopupView = m_popupManager.GetView<DefinitionsPopupView>();
            // A handler is added on every show, and DefinitionsPopupViewOnClosePressed removes it
            // again when the view is closed.
            m_definitionsPopupView.ClosePressed += DefinitionsPopupViewOnClosePressed;
            m_definitionsPopupView.SetDefinitionWindowType(DefinitionWindowTypes.GameDictionary);
            // Sorts the caller's own list in place with the default string comparer, so the sender
            // also sees the new order.
            completedWords.Sort();
            m_definitionsPopupView.ShowForWords(wordsDictionary: wordsDictionary, words: completedWords, state: true);
        }

        public void Dispose()
        {
            // The view is only set once a non-empty list has been shown, so it is still null if no
            // popup ever opened.
            if (m_definitionsPopupView != null)
            {
                m_definitionsPopupView.Close();
                m_definitionsPopupView.ClosePressed -= DefinitionsPopupViewOnClosePressed;
            }
            _levelCompletePopupController.ShowLevelCompleteDefinitions -= LevelCompletePopupControllerOnShowLevelCompleteDefinitions;
        }

        private void DefinitionsPopupViewOnClosePressed()
        {
            if(m_definitionsPopupView != null)
            {
                // The handler removes itself before closing, so a later show does not stack a
                // second subscription on the same view.
                m_definitionsPopupView.ClosePressed -= DefinitionsPopupViewOnClosePressed;
            }
            m_definitionsPopupView.Close();
        }
    }
}
