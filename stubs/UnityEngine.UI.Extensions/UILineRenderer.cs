// Stand-in for UnityEngine.UI.Extensions.UILineRenderer: a graphic holding the line's points and
// thickness (nothing is drawn). m_points is public here (internal in the package) and, like a
// serialized array in Unity, never null.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] m_points = new Vector2[0];

        public float lineThickness = 2f;

        public Vector2[] Points
        {
            get { return m_points; }
            set
            {
                m_points = value;
                SetAllDirty();
            }
        }
    }
}
