/*
 * One pooled level tile. Init stores the model, index, letter palette and lock state, then builds
 * the label and one pooled text per palette letter. Clear returns those texts to the pool and
 * detaches the tile. Init and Clear must therefore alternate around each reuse, or the letter list
 * keeps growing.
 */
using System.Collections.Generic;
using Models;
using UnityEngine;
using Zenject;
using TMPro;

namespace UI.Levels
{
    public class UiLevel : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _levelIndexLabel;
        [SerializeField] private Transform _content;
        [Inject] private Services.PoolMananger _poolMananger;

        public LevelModel LevelModel { get; private set; }

        private bool _isLocked;
        private readonly List<UiLevelText> m_levelTexts = new List<UiLevelText>();
        
        private char[] m_lettersPalette;
        /// <summary>
        /// -1 marks a tile that has not been initialised or has been cleared.
        /// </summary>
        private int m_index = -1;

        public void Init(LevelModel model, int index, Crossword.LevelInfo levelInfo = null, bool isLocked = false)
        {
            // With no level info there is no palette, so only the index label is drawn.
            m_lettersPalette = levelInfo == null ? null : levelInfo.LettersPalette;
            m_index = index;
            LevelModel = model;
            
            _isLocked = isLocked;
            InitLevelTexts();
        }
        public void Clear()
        {
            foreach (var levelText in m_levelTexts)
            {
                _poolMananger.DespawnLevelText(levelText);
            }
            
            m_levelTexts.Clear();
            
            m_index = -1;
            m_lettersPalette = null;
            
            // Detaching from the parent lets the pool reuse the tile under another container.
            gameObject.transform.SetParent(null);
        }

        private void InitLevelTexts()
        {
            // Locked tiles show only the "Locked" label and spawn no letter texts.
            if (_isLocked)
            {
                _levelIndexLabel.text = "Locked";
                return;
            }
            _levelIndexLabel.text = m_index.ToString();
            
            if (m_lettersPalette == null)
            {
                return;
            }

            foreach (var letter in m_lettersPalette)
            {
                var levelText = _poolMananger.SpawnLevelText();
                levelText.text = letter.ToString();
                levelText.transform.SetParent(_content);
                // Resets the scale, since reparenting keeps the world scale and can leave a local
                // scale other than one.
                levelText.transform.localScale = Vector3.one;
                m_levelTexts.Add(levelText);
            }
        }

        public class Pool : MonoMemoryPool<UiLevel> { }
    }
}
