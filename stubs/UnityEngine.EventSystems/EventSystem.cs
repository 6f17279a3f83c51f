// Stand-in for UnityEngine.EventSystems.EventSystem: the scene's input hub. `current` is the first
// enabled EventSystem (set in OnEnable, dropped in OnDisable), as in Unity; a scene must carry one.
// Input itself arrives as direct handler calls (tests and host call OnPointerDown/OnDrag/... themselves).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_enabled = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                s_enabled.RemoveAll(e => e == null);
                return s_enabled.Count > 0 ? s_enabled[0] : null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_enabled.Remove(this);
            base.OnDisable();
        }
    }
}
