/*
 * Hands its own game object to the shared PrefabManager's Recycle when the object is clicked.
 */
using UnityEngine;
using CALNELIA.Common.Utilities;
using CALNELIA.Prefab.Manager;

namespace CALNELIA.Prefab.Miscellaneous
{
    public class RecycleOnSelect : MonoBehaviour
    {
        void OnMouseDown()
        {
            Singleton<PrefabManager>.Instance.Recycle(gameObject);
        }
    }
}
