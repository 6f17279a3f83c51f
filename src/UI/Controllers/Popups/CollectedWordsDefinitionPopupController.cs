/*
 * Opens the definitions popup in global-dictionary mode, listing every word the player has
 * collected, whenever the profile scene's dictionary button is tapped. Initialize and Dispose
 * attach and detach the tap handler as a pair. The popup's close handler is attached on each open
 * and detached when close is pressed, before the popup closes.
 */
using System;
using UnityEngine;
using Zenject;

namespace UI.Controllers.Popups
{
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
            _profileSceneView.DictionaryButtonTapEvent += ProfileSceneViewOnDictionaryButtonTapEvent;
        }

        public void Dispose()
        {
            _profileSceneView.DictionaryButtonTapEvent -= ProfileSceneViewOnDictionaryButtonTapEvent;
        }

        private void ProfileSceneViewOnDictionaryButtonTapEvent()
        {
            m_definitionsPopupView = m_popupManager.GetView<View.Popups.DefinitionsPopupView>();
            m_definitionsPopupView.ClosePressed += DefinitionsPopupViewOnClosePressed;
            m_definitionsPopupView.SetDefinitionWindowType(Enums.DefinitionWindowTypes.GlobalDictionary);
            m_definitionsPopupView.ShowForWords(m_playerProfile.CollectedWords, true, null);
            Debug.LogError("subscribe");
        }

        private void DefinitionsPopupViewOnClosePressed()
        {
            Debug.LogError("unsubscribe");
            // Detaching here balances the attach made on each tap, so repeated opens don't stack
            // handlers on a reused view.
            m_definitionsPopupView.ClosePressed -= DefinitionsPopupViewOnClosePressed;
            m_definitionsPopupView.Close();
        }

    }
}
