// Stand-in for Zenject's PlaceholderFactory<T> (bound with BindFactory; the project's factories add
// their own Create<T>) and MonoMemoryPool<T> (bound with BindMemoryPool): pooled components are
// reused, not recreated.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Empty in this stub, unlike Zenject, where PlaceholderFactory&lt;TValue&gt; has a Create()
    /// that builds TValue through the binding made by BindFactory.
    /// </summary>
    public class PlaceholderFactory<TValue>
    {
    }

    public class MonoMemoryPool<TValue> where TValue : Component
    {
        private readonly Stack<TValue> m_inactive = new Stack<TValue>();
        private Func<TValue> m_createItem;
        private Transform m_originalParent;

        internal void Configure(Func<TValue> createItem)
        {
            m_createItem = createItem;
        }

        public TValue Spawn()
        {
            TValue item;
            if (m_inactive.Count > 0)
            {
                item = m_inactive.Pop();
            }
            else
            {
                item = m_createItem();
                OnCreated(item);
            }
            OnSpawned(item);
            return item;
        }

        public void Despawn(TValue item)
        {
            if (m_inactive.Contains(item))
            {
                throw new ZenjectException("Tried to return an item to pool " + GetType() + " twice.");
            }
            OnDespawned(item);
            m_inactive.Push(item);
        }

        protected virtual void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
            m_originalParent = item.transform.parent;
        }

        protected virtual void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected virtual void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != m_originalParent)
            {
                item.transform.SetParent(m_originalParent, false);
            }
        }
    }

    public class MemoryPoolBinder<TItemContract> where TItemContract : Component
    {
        private readonly BindInfo m_bindInfo;

        internal MemoryPoolBinder(BindInfo bindInfo)
        {
            m_bindInfo = bindInfo;
        }

        // Each new item is a copy of the prefab, injected, taken by its component.
        public void FromComponentInNewPrefab(Object prefab)
        {
            GameObject prefabObject = prefab is Component component ? component.gameObject : (GameObject)prefab;
            m_bindInfo.Provider = info =>
            {
                var pool = (MonoMemoryPool<TItemContract>)Activator.CreateInstance(info.ConcreteType, true);
                info.Remember(pool);
                info.Container.Inject(pool);
                pool.Configure(() => info.Container.InstantiatePrefab(prefabObject, null).GetComponentInChildren<TItemContract>(true));
                return pool;
            };
        }
    }
}
