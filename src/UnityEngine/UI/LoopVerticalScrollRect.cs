/*
 * Specializes the loop scroll rect for the vertical axis by supplying item size, axis selection
 * and the add/remove logic that keeps items covering the viewport. UpdateItems checks the bottom
 * and top edges separately. It adds items where the view reaches past the content and deletes them
 * where the content overhangs the view by more than threshold.
 */
namespace UnityEngine.UI
{
	/// <summary>
	/// Vertical scroll rect handle infinite scroll of items.
	/// The content sizeDelta.y should equals 0, all items will be arranged from up to down.
	///
	/// vertical 滑动列表处理无限滚动的类
	/// </summary>
	[AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
	[DisallowMultipleComponent]
	public class LoopVerticalScrollRect : LoopScrollRect
	{
		protected override float GetSize(RectTransform item)
		{
			// Item size includes spacing; a grid uses its fixed cell height, otherwise the item's
			// preferred layout height is used.
			float size = contentSpacing;
			if (m_GridLayout != null) {
				size += m_GridLayout.cellSize.y;
			} else {
				size += LayoutUtility.GetPreferredHeight(item);
			}
			return size;
		}

		protected override float GetDimension(Vector2 vector)
		{
			return vector.y;
		}

		protected override Vector2 GetVector(float value)
		{
			return new Vector2(0, value);
		}

		protected override void Awake()
		{
			base.Awake();
			directionSign = -1;
			GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
			// Only a fixed column count is accepted for grids; any other constraint just logs an
			// error.
			if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount) {
				Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
			}
		}

		protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
		{
			bool changed = false;
			if (viewBounds.min.y < contentBounds.min.y) {
				// Need to add at the end
				float size = NewItemAtEnd();
				float totalSize = size;

				// Each loop stops when a call returns 0. Example: view bottom -500, content bottom
				// -400; a 100-high item gives totalSize 100, and -500 < -500 is false, so one item
				// is added.
				while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize) {
					size = NewItemAtEnd();
					totalSize += size;
				}
				if (totalSize > 0) {
					changed = true;
				}
			} else if (viewBounds.min.y > contentBounds.min.y + threshold) {
				// Need to remove at the end
				float size = DeleteItemAtEnd();
				float totalSize = size;

				while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize) {
					size = DeleteItemAtEnd();
					totalSize += size;
				}

				if (totalSize > 0) {
					changed = true;
				}
			}

			if (viewBounds.max.y > contentBounds.max.y) {
				// Need to add at start
				float size = NewItemAtStart();
				float totalSize = size;

				while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize) {
					size = NewItemAtStart();
					totalSize += size;
				}

				if (totalSize > 0) {
					changed = true;
				}
			} else if (viewBounds.max.y < contentBounds.max.y - threshold) {
				// Need to remove at start
				float size = DeleteItemAtStart();
				float totalSize = size;
				while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize) {
					size = DeleteItemAtStart();
					totalSize += size;
				}

				if (totalSize > 0) {
					changed = true;
				}
			}
			// True when any item was added or removed at either edge.
			return changed;
		}
	}
}
