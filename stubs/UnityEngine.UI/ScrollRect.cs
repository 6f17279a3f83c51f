// Stand-in for UnityEngine.UI.ScrollRect: a drag moves `content` by the pointer's travel along the
// enabled axes (no inertia, no elastic bounds).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;

        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;
        private bool m_Dragging;

        public bool horizontal { get; } = true;

        public bool vertical { get; } = true;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!enabled || content == null)
            {
                return;
            }

            m_Dragging = true;
            m_PointerStart = eventData.position;
            m_ContentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !enabled)
            {
                return;
            }

            // Adds the raw screen-pixel travel of the pointer; Unity's ScrollRect first converts
            // pointer positions into the viewport's local space, so results differ on a scaled
            // canvas.
            Vector2 delta = eventData.position - m_PointerStart;
            content.anchoredPosition = new Vector2(
                m_ContentStart.x + (horizontal ? delta.x : 0f),
                m_ContentStart.y + (vertical ? delta.y : 0f));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
