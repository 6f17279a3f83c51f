/*
 * One definition entry with a loading block that stays visible until non-empty text arrives. The
 * pool resets each item on spawn, so a reused item shows the loading state rather than old text.
 * SetParentScroll hands the outer horizontal scroll snap to the scroll conflict manager.
 */
using Models;
using System;
using UI.UIExtesions;
using Adapters;
using UnityEngine;
using UnityEngine.UI.Extensions;
using TMPro;
    using Crossword;
    using Extensions;
    using Services;
    using UnityEngine.UI;
    using Zenject;
using Random = UnityEngine.Random;

namespace UI.View.Popups
{
    public class DefinitionPopupViewElement : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text m_text;

        [SerializeField]
        private ScrollConflictManagerWithHSnap m_scrollConflictManager;

        [SerializeField]
        private GameObject m_loadingBlock;
        public class Pool : MonoMemoryPool<DefinitionPopupViewElement>
        {

            /// <summary>
            /// Runs on each spawn, so an item taken back from the pool starts empty with its
            /// loading block shown again.
            /// </summary>
            protected override void OnSpawned(DefinitionPopupViewElement item)
            {
                base.OnSpawned(item);

                item.SetText(string.Empty);
                item.m_loadingBlock.SetActive(true);
            }
        }

        public void SetText(string text)
        {
            m_text.text = text;
            // Null or empty text clears the label but leaves the loading block as it is, so it is
            // never hidden by empty text.
            if (!string.IsNullOrEmpty(text))
            {
                m_loadingBlock.SetActive(false);
            }
        }

        public void SetParentScroll(HorizontalScrollSnap scrollRect)
        {
            m_scrollConflictManager.ParentScrollSnap = scrollRect;
        }
}
}
