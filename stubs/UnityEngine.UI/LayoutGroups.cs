// Stand-in for the UnityEngine.UI layout components (LayoutGroup, Vertical/Horizontal, Grid,
// LayoutElement, ContentSizeFitter, LayoutUtility): the settings the code reads and writes. No layout
// pass runs; rects keep the values set on them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
        }

        /// <summary>
        /// Empty in this stub, while Unity's LayoutGroup collects its active child rects at this
        /// point, before the layout pass.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
        }
    }

    public class LayoutElement : UIBehaviour
    {
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Both methods return the rect's current size in this stub; Unity's LayoutUtility asks the
        /// object's layout elements for their preferred size, which can differ from the size the
        /// rect has now.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect)
        {
            return rect.rect.width;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return rect.rect.height;
        }
    }
}
