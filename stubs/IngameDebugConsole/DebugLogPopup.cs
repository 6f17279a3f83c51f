// Stand-in for IngameDebugConsole.DebugLogPopup (the in-game debug console's popup): Show and Hide
// switch its GameObject on and off.
using UnityEngine;

namespace IngameDebugConsole
{
    public class DebugLogPopup : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
