// Stand-in for UnityEngine.UI.Graphic / MaskableGraphic: a drawable UI element reduced to its colour
// (white by default, as in Unity). Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color m_color = Color.white;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public virtual void SetAllDirty()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
