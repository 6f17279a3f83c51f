// Stand-in for UnityEngine.Input and KeyCode. The state is set by the host or tests through
// Engine.MouseButtonHeld / Engine.MousePosition and read by the scripts during a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 mousePosition
        {
            get { return Engine.MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Engine.MouseButtonHeld;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_keysUp.Contains(key);
        }
    }
}
