using System;
using System.Collections.Generic;
using System.Linq;
using CALNELIA.Common.Utilities;
using CALNELIA.Prefab.API;
using UnityEngine;

namespace CALNELIA.Prefab.Manager
{
    /// <summary>
    /// Pools of prefab copies by type. Recycled copies wait inactive under the manager, which lives
    /// in the project context and so survives scene loads.
    /// </summary>
    public class PrefabManager : Singleton<PrefabManager>
    {
        [Serializable]
        public class PrefabPool
        {
            public PrefabType Type;
            public GameObject Prefab;
        }

        [SerializeField] private List<PrefabPool> m_pools = new List<PrefabPool>();

        private readonly Dictionary<PrefabType, Stack<GameObject>> m_free = new Dictionary<PrefabType, Stack<GameObject>>();
        private readonly Dictionary<GameObject, PrefabType> m_spawned = new Dictionary<GameObject, PrefabType>();

        public T Spawn<T>(PrefabType type, Transform parent = null) where T : Component
        {
            return Spawn(type, parent).GetComponent<T>();
        }

        /// <summary>
        /// A recycled copy if one is waiting, else a new one; placed under the parent, at scale 1,
        /// active.
        /// </summary>
        public GameObject Spawn(PrefabType type, Transform parent = null)
        {
            GameObject go = null;
            if (m_free.TryGetValue(type, out var free))
            {
                // Copies destroyed while waiting are skipped.
                while (go == null && free.Count > 0)
                    go = free.Pop();
            }

            if (go == null)
                go = Instantiate(m_pools.First(p => p.Type == type).Prefab);

            go.transform.SetParent(parent, false);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            m_spawned[go] = type;
            return go;
        }

        /// <summary>
        /// Objects that are not out of a pool (already recycled, or never spawned) are left alone.
        /// </summary>
        public void Recycle(GameObject go)
        {
            if (go == null || !m_spawned.TryGetValue(go, out var type))
                return;

            m_spawned.Remove(go);
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            if (!m_free.ContainsKey(type))
                m_free[type] = new Stack<GameObject>();
            m_free[type].Push(go);
        }

        public void RecycleAll()
        {
            RecycleWhere(p => true);
        }

        public void RecycleAll(PrefabType type)
        {
            RecycleWhere(p => p == type);
        }

        private void RecycleWhere(Func<PrefabType, bool> match)
        {
            foreach (var pair in m_spawned.Where(p => match(p.Value)).ToList())
            {
                // Destroyed copies are forgotten.
                if (pair.Key == null)
                    m_spawned.Remove(pair.Key);
                else
                    Recycle(pair.Key);
            }
        }
    }
}
