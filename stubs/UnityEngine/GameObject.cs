// Stand-in for UnityEngine.GameObject: components, active state, tag, layer, transform, scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each object creates its transform first and then registers with Engine, either as a new root
    /// in a scene or as a prefab template that is never active in the hierarchy and has no scene.
    /// Component lookups skip destroyed components, and SetActive notifies Engine only when
    /// activeInHierarchy actually changes.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal SceneData m_scene;       // meaningful on root objects only
        internal bool m_isAsset;          // meaningful on root objects only (prefab templates)
        private Transform m_transform;
        private string m_tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, and AddComponent(typeof(Transform)) is
            // mapped to it too, whereas Unity gives non-UI objects a plain Transform.
            m_transform = (Transform)AddComponentInternal(typeof(RectTransform), false);
            Engine.RegisterNewRoot(this);
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            m_isAsset = isAsset;
            m_transform = (Transform)AddComponentInternal(typeof(RectTransform), false);
            if (!isAsset)
            {
                Engine.RegisterNewRoot(this);
            }
            else
            {
                Engine.RegisterObject(this);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is stored and compared here; Unity throws when a tag not defined in the tag
        /// manager is assigned.
        /// </summary>
        public string tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        /// <summary>
        /// Any int is kept here, while Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = m_transform;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return t.gameObject;
            }
        }

        // Active through the whole parent chain (ignores the asset flag).
        internal bool ActiveInTree
        {
            get
            {
                Transform t = m_transform;
                while (t != null)
                {
                    if (!t.gameObject.m_activeSelf)
                    {
                        return false;
                    }
                    t = t.parent;
                }
                return true;
            }
        }

        internal bool IsAsset
        {
            get { return Root.m_isAsset; }
        }

        public bool activeInHierarchy
        {
            get { return !m_destroyed && ActiveInTree && !IsAsset; }
        }

        public Scene scene
        {
            get
            {
                GameObject root = Root;
                return new Scene(root.m_isAsset ? null : root.m_scene);
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                Engine.HierarchyActiveChanged(this, now);
            }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type componentType, bool lifecycle)
        {
            if (componentType == typeof(Transform))
            {
                componentType = typeof(RectTransform);
            }
            if (typeof(Transform).IsAssignableFrom(componentType) && m_transform != null)
            {
                return m_transform;
            }
            if (lifecycle)
            {
                Engine.AddRequiredComponents(this, componentType);
            }
            Component c = Engine.Construct(componentType, this);
            m_components.Add(c);
            Engine.ComponentAdded(c, lifecycle);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list, false);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        internal void CollectInChildren(Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (m_destroyed || (!includeInactive && !ActiveInTree))
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0)
                {
                    return;
                }
            }
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value);
        }
    }
}
