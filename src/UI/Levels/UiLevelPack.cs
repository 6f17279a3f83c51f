/*
 * Lays out a level pack cell. ScrollCellIndex loads the pack info for an index from the shared
 * DataManager and sizes the table layout to fit its levels. The pool clears the pack on despawn,
 * which in turn clears each UiLevel in it.
 */
using System.Collections.Generic;
using Crossword;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Services;
using Zenject;

namespace UI.Levels
{
    public class UiLevelPack : MonoBehaviour
    {
        [SerializeField] private Image m_background;
        [SerializeField] private ContentSizeFitter m_sizeFitter;
        [SerializeField] private TableLayoutGroup m_tableLayoutGroup;
        /// <summary>
        /// Upper bound on table columns; a pack with fewer levels uses one column per level.
        /// </summary>
        [SerializeField] private int m_maxColumns = 5;

        private RectTransform     m_rectTransform;
        private List<UiLevel>     m_levels        = new List<UiLevel>();
        private LevelPackInfo     m_levelPackInfo = null;
        private int               m_packIndex     = -1;

        public void ScrollCellIndex(int index)
        {
            m_packIndex = index;
            m_levelPackInfo = ServicesHolder.Instance.DataManager.GetLevelPack(m_packIndex);
            InitLevels();
        }

        public void Clear()
        {
            foreach (var level in m_levels)
            {
                level.Clear();
            }
            m_levels.Clear();
        }

        private void InitLevels()
        {
            var levelsCount = m_levelPackInfo.Levels.Length;

            int columns = Mathf.Min(m_maxColumns, levelsCount);
            m_tableLayoutGroup.ColumnWidths = new float[columns];
            // Each column width is set to the minimum row height, which gives square cells.
            for (int i = 0; i < m_tableLayoutGroup.ColumnWidths.Length; i++)
            {
                m_tableLayoutGroup.ColumnWidths[i] = m_tableLayoutGroup.MinimumRowHeight;
            }

            // Ceiling division. For example, 12 levels in 5 columns give 2 full rows plus 1
            // partial row, so 3 rows.
            int rows = levelsCount / columns + (levelsCount % columns > 0 ? 1 : 0);
            // Height is top padding, plus rows times row height, plus spacing between rows, plus
            // bottom padding; with 3 rows that is top + 3·h + 2·spacing + bottom. The width keeps
            // its current value.
            GetRectTransform().sizeDelta = new Vector2(GetRectTransform().sizeDelta.x, m_tableLayoutGroup.padding.top + m_tableLayoutGroup.MinimumRowHeight * rows + m_tableLayoutGroup.RowSpacing * (rows - 1) + m_tableLayoutGroup.padding.bottom);
        }

        private RectTransform GetRectTransform()
        {
            // Caches the cast so the transform lookup runs once per instance.
            if (m_rectTransform == null)
            {
                m_rectTransform = transform as RectTransform;
            }
            return m_rectTransform;
        }

        private void OnLevelClick(int levelIndex)
        {
            ServicesHolder.Instance.DataManager.SelectLevel(m_packIndex, levelIndex);
        }

        public class Pool : MonoMemoryPool<UiLevelPack>
        {
            protected override void OnDespawned(UiLevelPack item)
            {
                // Clear runs before the base despawn so that child levels return to their pools
                // first.
                item.Clear();
                base.OnDespawned(item);
            }
        }


    }
}
