// Stand-in for UnityEngine.EventSystems.BaseEventData / PointerEventData: the data Unity's input
// module hands to the pointer handlers. `hovered` lists the GameObjects under the finger (the hit
// object and its ancestors); the caller fills it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public List<GameObject> hovered = new List<GameObject>();

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; }

        public Vector2 pressPosition { get; }
    }
}
