/*
 * Recycles its own game object through the shared PrefabManager a set number of seconds after each
 * enable.
 */
using UnityEngine;
using CALNELIA.Common.Utilities;
using CALNELIA.Prefab.Manager;

namespace CALNELIA.Prefab.Miscellaneous
{
    public class RecycleSelf : MonoBehaviour
    {
        #region FIELD METHODS
        [SerializeField]
        private float life = 5f;
        #endregion

        #region UNITY METHODS
        void OnEnable()
        {
            // The timer restarts on every enable, and the string must match the Recycle method's
            // name.
            Invoke("Recycle", life);
        }

        void OnDisable()
        {
        }
        #endregion

        #region PRIVATE METHODS
        void Recycle()
        {
            Singleton<PrefabManager>.Instance.Recycle(gameObject);
        }
        #endregion
    }
}
