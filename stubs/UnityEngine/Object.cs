// Stand-in for UnityEngine.Object: names, Instantiate (object graph clone), Destroy, FindObjectOfType,
// DontDestroyOnLoad and Unity's "destroyed object == null" rule.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        internal bool m_destroyed;
        private string m_name = "";
        private int m_instanceId = System.Threading.Interlocked.Increment(ref s_nextId);

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_instanceId = System.Threading.Interlocked.Increment(ref s_nextId);
            return copy;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent, false);
        }

        // ---- Destroy ----
        public static void Destroy(Object obj)
        {
            Engine.DestroyObject(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.MarkDontDestroyOnLoad(target);
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type))
            {
                return o;
            }
            return null;
        }
    }
}
