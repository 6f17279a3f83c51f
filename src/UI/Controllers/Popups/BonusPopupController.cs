/*
 * Opens the definitions popup from the game screen's bonus-words and definitions buttons. Both
 * handlers log a dictionary_open analytics event for the game screen, fetch DefinitionsPopupView
 * from PopupManager, subscribe the close handler and show either the opened words or the opened
 * bonus words with the controller's word info dictionary. The popup reference is kept in a field
 * so the close handler can unsubscribe from and close that same view. Initialize adds the two
 * button handlers and Dispose removes them.
 */
using System;
using System.Collections.Generic;
using Crossword;
using Interfaces;
using Signals;
using Services;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using Zenject;

namespace UI.Controllers.Popups
{
    public class BonusPopupController : IInitializable, IDisposable
    {
        public event Action<IEnumerable<WordInfo>> ShowDefinitionsForWords;

        [Inject] private GameUIView m_gameUiView;
        [Inject] private DataManager m_dataManager;
        [Inject] private PlayerProfile m_playerProfile;
        [Inject] private PopupManager m_popupManager;
        [Inject] private ICrosswordController _crosswordController;
        [Inject] private DefinitionsDictionary m_definitionsDictionary;
        [Inject] private AnalyticsManager _analyticsManager;

        /// <summary>
        /// Holds the popup from the latest button press; the close handler acts on this reference.
        /// </summary>
        private DefinitionsPopupView m_definitionsPopupView;
    
        public void Initialize()
        {
            m_gameUiView.BonusWordsPressed += GameUiViewOnBonusWordsPressed;
            m_gameUiView.DefinitionsPressed += GameUiViewOnDefinitionsPressed;
        }

        private void GameUiViewOnDefinitionsPressed()
        {
            _analyticsManager.dictionary_open(ScreenId.game_screen);
            m_definitionsPopupView = m_popupManager.GetView<DefinitionsPopupView>();
            m_definitionsPopupView.ClosePressed += DefinitionsPopupViewOnClosePressed;
            m_definitionsPopupView.SetDefinitionWindowType(Enums.DefinitionWindowTypes.GameDictionary);
            // Shows the opened crossword words; the bonus handler below differs only in passing
            // the opened bonus words.
            m_definitionsPopupView.ShowForWords(_crosswordController.GetOpenedWords(), true,
                _crosswordController.GetWordsInfoDictionary());
        }

        public void Dispose()
        {
            // Skips unsubscribing when the view reference is null at disposal.
            if (m_gameUiView != null)
            {
                m_gameUiView.BonusWordsPressed -= GameUiViewOnBonusWordsPressed;
            }
        
            if (m_gameUiView != null)
            {
                m_gameUiView.DefinitionsPressed -= GameUiViewOnDefinitionsPressed;
            }
        }

        private void GameUiViewOnBonusWordsPressed()
        {
            _analyticsManager.dictionary_open(ScreenId.game_screen);
            m_definitionsPopupView = m_popupManager.GetView<DefinitionsPopupView>();
            m_definitionsPopupView.ClosePressed += DefinitionsPopupViewOnClosePressed;
            m_definitionsPopupView.SetDefinitionWindowType(Enums.DefinitionWindowTypes.GameDictionary);
            m_definitionsPopupView.ShowForWords(_crosswordController.GetOpenedBonusWords(), true,
                _crosswordController.GetWordsInfoDictionary());
        }

        private void DefinitionsPopupViewOnClosePressed()
        {
            // Removes itself before closing, so the next button press adds a single fresh
            // subscription.
            m_definitionsPopupView.ClosePressed -= DefinitionsPopupViewOnClosePressed;
            m_definitionsPopupView.Close();
        }
    }
}
