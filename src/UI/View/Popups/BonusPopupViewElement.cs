/*
 * One clickable row in the bonus word list. SetWord stores the word info and shows its text, and a
 * button click raises OnClicked with the stored info. The nested Pool lets the list spawn and
 * despawn rows.
 */
using System;
using Crossword;
using Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.View.Popups
{
    public class BonusPopupViewElement : MonoBehaviour
    {
        public event Action<WordInfo> OnClicked = wordInfo => { };

        [SerializeField]
        private TMP_Text m_text;
        
        [SerializeField]
        private Button m_button;
        
        private WordInfo m_wordInfo;

        private RectTransform m_rectTransform;

        /// <summary>
        /// Looks up the transform on first use and caches it. The result is null if this object's
        /// transform is not a RectTransform.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if (m_rectTransform == null)
                {
                    m_rectTransform = transform as RectTransform;
                }

                return m_rectTransform;
            }
        }
        
        public void SetWord(WordInfo wordInfo)
        {
            m_wordInfo = wordInfo;
            m_text.text = wordInfo.Word;
        }

        private void Awake()
        {
            m_button.onClick.AddListener(OnButtonClicked);
        }
        
        private void OnDestroy()
        {
            m_button.onClick.RemoveListener(OnButtonClicked);
        }

        /// <summary>
        /// If SetWord has not been called yet, this raises the event with the field's default
        /// value.
        /// </summary>
        private void OnButtonClicked()
        {
            OnClicked.SafeInvoke(m_wordInfo);
        }
        
        public class Pool : MonoMemoryPool<BonusPopupViewElement>
        {
        }
    }
}
