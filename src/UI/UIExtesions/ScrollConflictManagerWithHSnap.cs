/*
 * Hands a drag from this ScrollRect to a parent HorizontalScrollSnap when the gesture runs across
 * this rect's own scroll direction. OnBeginDrag decides once per drag, using the offset from press
 * point to current point, whether to hand the drag off. The scrollOther flag then sends each
 * OnDrag and the final OnEndDrag to both the snap component and its scroll rect. This ScrollRect
 * stays disabled until that drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.UIExtesions
{
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollConflictManagerWithHSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		public UnityEngine.UI.Extensions.HorizontalScrollSnap ParentScrollSnap;
		private ScrollRect _myScrollRect;
		private bool scrollOther = false;
		private bool scrollOtherHorizontally;

		private void Awake()
		{
			_myScrollRect = GetComponent<ScrollRect>();
			// A vertical inner list passes horizontal drags to the parent; otherwise vertical
			// drags are passed.
			scrollOtherHorizontally = _myScrollRect.vertical;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			var deltaX = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
			var deltaY = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);
			if (scrollOtherHorizontally)
			{
				// Equal offsets keep the drag on this rect.
				if (deltaX > deltaY)
				{
					scrollOther = true;
					_myScrollRect.enabled = false;
					ParentScrollSnap.OnBeginDrag(eventData);
					ParentScrollSnap._scroll_rect.OnBeginDrag(eventData);
				}
			}
			else
			{
				if (deltaY > deltaX)
				{
					scrollOther = true;
					_myScrollRect.enabled = false;

					ParentScrollSnap.OnBeginDrag(eventData);
					ParentScrollSnap._scroll_rect.OnBeginDrag(eventData);
				}
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (scrollOther)
			{
				scrollOther = false;
				_myScrollRect.enabled = true;

				ParentScrollSnap.OnEndDrag(eventData);
				ParentScrollSnap._scroll_rect.OnEndDrag(eventData);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (scrollOther)
			{
				ParentScrollSnap.OnDrag(eventData);
				ParentScrollSnap._scroll_rect.OnDrag(eventData);
			}
		}
	}
}
