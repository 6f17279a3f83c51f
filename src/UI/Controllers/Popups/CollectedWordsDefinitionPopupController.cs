using System;
using UnityEngine;
using Zenject;

namespace UI.Controllers.Popups
{
    /// <summary>
    /// Opens the collected-words dictionary when the profile scene's dictionary button is tapped.
    /// </summary>
    public class CollectedWordsDefinitionPopupController : IInitializable, IDisposable
    {
        [Inject]
        private Services.DataManager m_dataManager;

        [Inject]
        private Crossword.PlayerProfile m_playerProfile;

        [Inject]
        private Managers.PopupManager m_popupManager;

        [Inject]
        private View.ProfileSceneView _profileSceneView;

        [Inject]
        private Crossword.DefinitionsDictionary m_definitionsDictionary;

        private View.Popups.DefinitionsPopupView m_definitionsPopupView;

        public void Initialize()
        {
            // Paired with the removal in Dispose so the handler does not outlive this controller.
            _profileSceneView.DictionaryButtonTapEvent += GameUiViewOnBonusWordsPressed;
        }

        public void Dispose()
        {
            _profileSceneView.DictionaryButtonTapEvent -= GameUiViewOnBonusWordsPressed;
        }

        private void GameUiViewOnBonusWordsPressed()
        {
            // Kept in a field so the close handler detaches from the same view instance it was
            // attached to.
            m_definitionsPopupView = m_popupManager.GetView<View.Popups.DefinitionsPopupView>();
            m_definitionsPopupView.ClosePressed += BonusPopupViewOnOnClosePressed;
            m_definitionsPopupView.SetDefinitionWindowType(Enums.DefinitionWindowTypes.GlobalDictionary);
            m_definitionsPopupView.ShowForWords(m_playerProfile.CollectedWords, true, null);
            Debug.LogError("subscribe");
        }

        private void BonusPopupViewOnOnClosePressed()
        {
            Debug.LogError("unsubscribe");
            // Detaching on close keeps the next tap from adding a second close handler.
            m_definitionsPopupView.ClosePressed -= BonusPopupViewOnOnClosePressed;
            m_definitionsPopupView.Close();
        }

    }
}
