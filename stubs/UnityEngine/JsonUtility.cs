// Stand-in for UnityEngine.JsonUtility with Unity's serialization rules: public and [SerializeField]
// instance fields (not readonly, not [NonSerialized]), no properties; primitives, strings, enums (as ints),
// [Serializable] classes and structs, List<T> and T[] of those. Dictionaries, System types such as DateTime,
// interfaces, abstract types and engine-object references are skipped. A null string is written as "",
// a null list as [], a null class as its default instance (depth-limited).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable SYSLIB0050 // IsNotSerialized / TypeAttributes.Serializable: Unity's [NonSerialized]/[Serializable] rules

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            JToken token = UnitySerialization.Write(obj, obj.GetType(), 0);
            if (!(token is JObject))
            {
                return "{}";
            }
            return token.ToString(Formatting.None);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            UnitySerialization.Populate(objectToOverwrite, JObject.Parse(json), null, 0);
        }
    }

    /// <summary>Unity's field rules, shared by JsonUtility, Resources (asset and prefab JSON), Instantiate and Engine.Fill.</summary>
    internal static class UnitySerialization
    {
        internal const int MaxDepth = 10;
        private static readonly Dictionary<string, FieldInfo[]> s_fields = new Dictionary<string, FieldInfo[]>();

        internal static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        /// <summary>Serialized fields, base class first. withPrivateOfStubs also takes the private state of the
        /// engine stand-ins' own components (their built-in serialized state, e.g. a graphic's color).</summary>
        internal static FieldInfo[] SerializedFields(Type type, bool withPrivateOfStubs = false)
        {
            string key = type.AssemblyQualifiedName + "|" + withPrivateOfStubs;
            lock (s_fields)
            {
                if (s_fields.TryGetValue(key, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<Type> chain = new List<Type>();
                for (Type t = type; !IsEngineBase(t); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                List<FieldInfo> list = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    bool stub = withPrivateOfStubs && t.Assembly == typeof(Engine).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        {
                            continue;
                        }
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !stub)
                        {
                            continue;
                        }
                        if (!IsSerializableType(f.FieldType, true))
                        {
                            continue;
                        }
                        list.Add(f);
                    }
                }
                FieldInfo[] result = list.ToArray();
                s_fields[key] = result;
                return result;
            }
        }

        internal static bool IsEngineObject(Type t)
        {
            return typeof(Object).IsAssignableFrom(t);
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        internal static bool IsLeaf(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string);
        }

        internal static bool IsPlainSerializable(Type t)
        {
            if (IsLeaf(t) || IsEngineObject(t) || t.IsAbstract || t.IsInterface || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                return false;
            }
            if (ElementType(t) != null)
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (IsLeaf(t) || IsEngineObject(t))
            {
                return true;
            }
            Type elem = ElementType(t);
            if (elem != null)
            {
                return allowCollection && IsSerializableType(elem, false);
            }
            return IsPlainSerializable(t);
        }

        internal static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        // ---------------------------------------------------------------- write
        internal static JToken Write(object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                return new JValue((string)value ?? "");
            }
            if (type.IsEnum || type == typeof(char))
            {
                return new JValue(Convert.ToInt64(value));
            }
            if (type.IsPrimitive)
            {
                return new JValue(value);
            }
            Type elem = ElementType(type);
            if (elem != null)
            {
                JArray arr = new JArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        if (IsEngineObject(elem))
                        {
                            continue;
                        }
                        arr.Add(Write(item, elem, depth + 1));
                    }
                }
                return arr;
            }
            JObject obj = new JObject();
            if (value == null)
            {
                if (depth >= MaxDepth)
                {
                    return obj;
                }
                value = Create(type);
            }
            foreach (FieldInfo f in SerializedFields(value.GetType()))
            {
                // Unity writes such references as an instance ID; this stub leaves them out.
                if (IsEngineObject(f.FieldType) || (ElementType(f.FieldType) != null && IsEngineObject(ElementType(f.FieldType))))
                {
                    continue;
                }
                if (depth >= MaxDepth && IsPlainSerializable(f.FieldType))
                {
                    continue;
                }
                obj[f.Name] = Write(f.GetValue(value), f.FieldType, depth + 1);
            }
            return obj;
        }

        // ---------------------------------------------------------------- read
        /// <summary>Fills the serialized fields named in the JSON; others keep their values.
        /// resolver turns a JSON value into an engine object for engine-object fields (null: left as they are).</summary>
        internal static object Populate(object target, JObject jo, Func<JToken, Type, object> resolver, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (jo.TryGetValue(f.Name, out JToken token))
                {
                    f.SetValue(target, Read(token, f.FieldType, f.GetValue(target), resolver, depth + 1));
                }
            }
            return target;
        }

        internal static object Read(JToken token, Type type, object existing, Func<JToken, Type, object> resolver, int depth)
        {
            if (IsEngineObject(type))
            {
                if (resolver == null)
                {
                    return existing;
                }
                return resolver(token, type);
            }
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? existing : (type == typeof(string) ? null : existing);
            }
            if (IsLeaf(type))
            {
                try
                {
                    if (type.IsEnum && token.Type == JTokenType.String)
                    {
                        return Enum.Parse(type, (string)token, true);
                    }
                    return token.ToObject(type);
                }
                catch (Exception)
                {
                    return existing;
                }
            }
            Type elem = ElementType(type);
            if (elem != null)
            {
                if (!(token is JArray arr))
                {
                    return existing;
                }
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                foreach (JToken item in arr)
                {
                    list.Add(Read(item, elem, null, resolver, depth + 1));
                }
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(elem, list.Count);
                    list.CopyTo(a, 0);
                    return a;
                }
                return list;
            }
            if (token is JObject jo && depth < MaxDepth)
            {
                object target = existing ?? Create(type);
                return Populate(target, jo, resolver, depth);
            }
            return existing;
        }
    }
}
