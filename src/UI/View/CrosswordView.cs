/*
 * Sizes the crossword grid to fit its rect and reports letter taps. RecalculateSizes derives one
 * square cell size from the available area and writes it into the TableLayoutGroup's row height
 * and column widths. OnPointerDown finds the tagged letter under the pointer and raises
 * CrosswordLetterClick with its Letter component.
 */
using System;
using System.Linq;
using Crossword;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;

namespace UI.View
{
	public class CrosswordView : MonoBehaviour, IPointerDownHandler
	{
		private RectTransform m_rectTransform;

		[SerializeField]
		private TableLayoutGroup m_letterContainer;

		[SerializeField]
		private float _maximumCellSize;

		private float _cellSize;

		public Transform Content { get { return m_letterContainer.transform; } }

		public float CellSize { get { return _cellSize; } }

		public event EventHandler<Letter> CrosswordLetterClick = (sender, letter) => { };

		public void RecalculateSizes(int sizeX, int sizeY)
		{
			RecalculateSizesDeffered(sizeX, sizeY);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			var letterObject = eventData
				.hovered.FirstOrDefault(o => o != null && o.CompareTag("Letter"));

			if (letterObject == null)
				return;

			OnCrosswordLetterClick(letterObject.GetComponent<Letter>());
		}

		private void RecalculateSizesDeffered(int sizeX, int sizeY)
		{
			// Forces a layout pass so that rect.width and rect.height are current before they are
			// read.
			Canvas.ForceUpdateCanvases();
			m_rectTransform = transform as RectTransform;

			var width = m_rectTransform.rect.width - m_letterContainer.padding.left - m_letterContainer.padding.right;
			var height = m_rectTransform.rect.height - m_letterContainer.padding.top - m_letterContainer.padding.bottom;

			// Example: width 500 with padding 10 and 10 leaves 480; with 5 columns and spacing 5,
			// the cell width is (480 - 4*5) / 5 = 92.
			var cellWidth = (width - (sizeX - 1) * m_letterContainer.ColumnSpacing) / sizeX;
			var cellHeight = (height - (sizeY - 1) * m_letterContainer.RowSpacing) / sizeY;

			_cellSize = Mathf.Min(cellWidth, cellHeight);
			// Taking the smaller of width and height keeps cells square; the serialized maximum
			// then caps them.
			_cellSize = Mathf.Min(_cellSize, _maximumCellSize);

			m_letterContainer.MinimumRowHeight = _cellSize;
			m_letterContainer.ColumnWidths = new float[sizeX];

			for (var i = 0; i < m_letterContainer.ColumnWidths.Length; i++)
			{
				m_letterContainer.ColumnWidths[i] = _cellSize;
			}
		}

		protected virtual void OnCrosswordLetterClick(Letter e)
		{
			CrosswordLetterClick(this, e);
		}
	}
}
