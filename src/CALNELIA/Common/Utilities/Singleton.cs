using UnityEngine;

namespace CALNELIA.Common.Utilities
{
    /// <summary>
    /// One live instance per type: the object sets itself in Awake, or the first one in the loaded
    /// scenes is found on first use.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = FindObjectOfType<T>();
                return s_instance;
            }
        }

        protected virtual void Awake()
        {
            s_instance = this as T;
        }
    }
}
