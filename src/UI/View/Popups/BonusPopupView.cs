/*
 * Lists bonus words as clickable rows taken from a pool. ShowPopupWithWords shows the popup,
 * spawns one row per word under the vertical container, subscribes to its click, adds up the row
 * heights and resizes the container to fit. Close undoes this: it unsubscribes and despawns every
 * row, clears the map and removes the close-button listener. Close must therefore run before the
 * next ShowPopupWithWords, or rows and close listeners build up and repeated words clash in the
 * map.
 */
using System;
using System.Collections.Generic;
using Crossword;
using Extensions;
using Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.View.Popups
{
    public class BonusPopupView : BasePopupView
    {
        public event Action OnClosePressed = () => { };
        
        public event Action<WordInfo> OnWordClicked = wordInfo => { };

        [Inject]
        private DataManager m_dataManager;
        
        [Inject]
        private PlayerProfile m_playerProfile;

        [Inject]
        private BonusPopupViewElement.Pool m_elemPool;
        
        [SerializeField]
        private VerticalLayoutGroup m_container;
        
        [SerializeField]
        private Button m_closeButton;

        /// <summary>
        /// Keyed by word text. A word that is already present makes Add throw ArgumentException,
        /// after its row has been spawned and subscribed.
        /// </summary>
        private readonly Dictionary<string, BonusPopupViewElement> m_elements
            = new Dictionary<string, BonusPopupViewElement>();
        
        public override void Close()
        {
            foreach (var pair in m_elements)
            {
                pair.Value.OnClicked -= OnWordClickedHandler;
                m_elemPool.Despawn(pair.Value);
            }
            
            m_elements.Clear();
            
            m_closeButton.onClick.RemoveListener(OnCloseClicked);
            
            base.Close();
        }

        public void ShowPopupWithWords(IEnumerable<WordInfo> wordInfos, bool state = true)
        {
            base.ShowPopup(state);

            float containerSize = 0;

            foreach (var wordInfo in wordInfos)
            {
                var elemView = m_elemPool.Spawn();
                elemView.transform.SetParent(m_container.transform);
                // SetParent keeps the world transform by default, which can change local scale, so
                // the scale is reset to one.
                elemView.transform.localScale = Vector3.one;
                elemView.SetWord(wordInfo);
                elemView.OnClicked += OnWordClickedHandler;
                // The heights read here are the rows' own sizeDelta values, which are used as
                // their heights before any layout pass.
                containerSize += elemView.RectTransform.sizeDelta.y;
                m_elements.Add(wordInfo.Word, elemView);
            }

            m_closeButton.onClick.AddListener(OnCloseClicked);

            var rect = m_container.transform as RectTransform;
            // The height is the sum of row heights plus one spacing between each pair of rows. For
            // example, three rows 50 tall with spacing 10 give 150 + 2 × 10 = 170. With no rows,
            // Max keeps the spacing term at zero instead of −spacing.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x,
                containerSize + Mathf.Max(0, m_elements.Count - 1) * m_container.spacing);
        }
        
        private void OnCloseClicked()
        {
            OnClosePressed.SafeInvoke();
        }

        private void OnWordClickedHandler(WordInfo wordInfo)
        {
            OnWordClicked.SafeInvoke(wordInfo);
        }
    }
}
