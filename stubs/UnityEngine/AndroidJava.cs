// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (the bridge to Android Java classes).
// No Java runs here: every call is recorded (class name, method, arguments) and logged, and answers the
// default value of its result type; an object result is a fresh AndroidJavaObject standing for the
// returned Java object. Stand-in API: AndroidJavaObject.Calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Stand-in API: the calls made, oldest first.
        public static readonly List<(string ClassName, string Method, object[] Args)> Calls =
            new List<(string ClassName, string Method, object[] Args)>();

        private readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, new object[0]);
            return Result<T>(fieldName);
        }

        private T Result<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(m_className + "." + member);
            }
            return default(T);
        }

        private void Record(string member, object[] args)
        {
            object[] copy = args == null ? new object[0] : (object[])args.Clone();
            lock (Calls)
            {
                Calls.Add((m_className, member, copy));
            }
            Debug.Log("AndroidJava " + m_className + "." + member + "(" + string.Join(", ", copy.Select(Describe)) + ")");
        }

        private static string Describe(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is string)
            {
                return "\"" + arg + "\"";
            }
            if (arg is byte[])
            {
                return "byte[" + ((byte[])arg).Length + "]";
            }
            if (arg is IEnumerable)
            {
                return "[" + string.Join(", ", ((IEnumerable)arg).Cast<object>().Select(Describe)) + "]";
            }
            return arg.ToString();
        }

        public override string ToString()
        {
            return m_className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
