/*
 * Supplies the horizontal geometry for a recycling scroll view and the data sources that fill its
 * cells. The view measures items by width and maps its scroll axis to negative x. On each update
 * it adds or removes cells at both edges so that the content just covers the viewport. A data
 * source hands each cell its index or an array element by SendMessage.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	/// <summary>
	/// Same as LoopVerticalScrollRect, except that it is horizontal.
	/// </summary>
	[AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
	[DisallowMultipleComponent]
	public class LoopHorizontalScrollRect : LoopScrollRect
	{
		protected override float GetSize(RectTransform item)
		{
			// An item's extent is the content spacing plus either the grid cell width or the
			// item's preferred width.
			float size = contentSpacing;
			if (m_GridLayout != null)
			{
				size += m_GridLayout.cellSize.x;
			}
			else
			{
				size += LayoutUtility.GetPreferredWidth(item);
			}
			return size;
		}

		protected override float GetDimension(Vector2 vector)
		{
			// Negating x makes the base class's position arithmetic work along the horizontal
			// axis.
			return - vector.x;
		}

		protected override Vector2 GetVector(float value)
		{
			return new Vector2(-value, 0);
		}
		protected override void Awake()
		{
			base.Awake();
			directionSign = 1;
			var grid = content.GetComponent<GridLayoutGroup>();
			// Only a fixed-row-count grid is accepted; any other constraint is reported but Awake
			// still completes.
			if (grid != null && grid.constraint != GridLayoutGroup.Constraint.FixedRowCount)
			{
				Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
			}
		}

		protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
		{
			bool changed = false;
			// Cells are added until the content reaches past the viewport edge. With the
			// viewport's right edge at 500, the content's at 380 and 100-wide items, the first add
			// gives 100 and 500 > 480 continues; the second gives 200 and 500 > 580 stops, so two
			// cells are added. A size of 0 means no more items and ends the loop.
			if (viewBounds.max.x > contentBounds.max.x)
			{
				float size = NewItemAtEnd();
				float totalSize = size;
				while (size > 0 && viewBounds.max.x > contentBounds.max.x + totalSize)
				{
					size = NewItemAtEnd();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			else if(viewBounds.max.x < contentBounds.max.x - threshold)
			{
				float size = DeleteItemAtEnd();
				float totalSize = size;
				while (size > 0 && viewBounds.max.x < contentBounds.max.x - threshold - totalSize)
				{
					size = DeleteItemAtEnd();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}

			// The left edge mirrors the right: cells are prepended while the viewport extends past
			// the content and trimmed once the overshoot exceeds threshold.
			if (viewBounds.min.x < contentBounds.min.x)
			{
				float size = NewItemAtStart();
				float totalSize = size;
				while (size > 0 && viewBounds.min.x < contentBounds.min.x - totalSize)
				{
					size = NewItemAtStart();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}
			else if (viewBounds.min.x > contentBounds.min.x + threshold)
			{
				float size = DeleteItemAtStart();
				float totalSize = size;
				while (size > 0 && viewBounds.min.x > contentBounds.min.x + threshold + totalSize)
				{
					size = DeleteItemAtStart();
					totalSize += size;
				}
				if (totalSize > 0)
				{
					changed = true;
				}
			}

			return changed;
		}
	}

	public abstract class LoopScrollDataSource
	{
		public abstract void ProvideData (Transform transform, int idx);
	}

	/// <summary>
	/// The item should implement ScrollCellIndex(int idx) which called by scrollRect after position changed
	/// </summary>
	public class LoopScrollSendIndexSource : LoopScrollDataSource
	{
		public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();

		private LoopScrollSendIndexSource()
		{

		}
		
		public override void ProvideData(Transform transform, int idx)
		{
			// The cell's components receive the index through a method named ScrollCellIndex.
			transform.SendMessage("ScrollCellIndex", idx);
		}
	}

	public class LoopScrollArraySource<T>: LoopScrollDataSource
	{
		private T[] objectsToFill;

		public LoopScrollArraySource(T[] objectsToFill)
		{
			this.objectsToFill = objectsToFill;
		}

		public override void ProvideData(Transform transform, int idx)
		{
			// idx indexes the array directly, so the scroll's item count must not exceed the array
			// length.
			transform.SendMessage("ScrollCellContent", objectsToFill[idx]);
		}
	}
}
