// Stand-in for UnityEngine.UI.Extensions.HorizontalScrollSnap: a pager over the children of its
// scroll rect's content. A horizontal drag of at least `SwipeThreshold` pixels turns one page in
// the drag's direction when it ends. _scroll_rect (internal in the package) is public here; it is the
// ScrollRect on the same object, taken in Awake.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public ScrollRect _scroll_rect;
        public int SwipeThreshold = 40;

        private Vector2 m_startPosition;

        public int CurrentPage { get; private set; }

        private void Awake()
        {
            _scroll_rect = GetComponent<ScrollRect>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_startPosition = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float dx = eventData.position.x - m_startPosition.x;
            if (Mathf.Abs(dx) < SwipeThreshold)
            {
                return;
            }

            int pages = _scroll_rect.content.childCount;
            CurrentPage = Mathf.Clamp(CurrentPage + (dx < 0 ? 1 : -1), 0, Mathf.Max(0, pages - 1));
        }
    }
}
