// Stand-in-only part of Engine: Instantiate (object graph clone), Fill (blank placeholders for unset
// engine-object fields) and Resources loading (asset and prefab JSON files).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        private const int FillDepth = 4;

        // ---------------------------------------------------------------- Instantiate
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                GameObject newRoot;
                s_suppress++;
                try
                {
                    newRoot = CloneTree(srcRoot, map, pairs);
                    newRoot.name = srcRoot.name + "(Clone)";
                    foreach (KeyValuePair<Component, Component> p in pairs)
                    {
                        CopyFields(p.Key, p.Value, map);
                    }
                    if (parent != null)
                    {
                        newRoot.transform.SetParent(parent, worldPositionStays);
                    }
                }
                finally
                {
                    s_suppress--;
                }
                StartNewTree(newRoot);
                return map[original];
            }
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                CallMessage(copy, "Awake");
                CallMessage(copy, "OnEnable");
                return copy;
            }
            Object shallow = original.ShallowCopy();
            shallow.name = original.name + "(Clone)";
            return shallow;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            CopyTransform(src.transform, go.transform);
            map[src.transform] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c.m_destroyed || c is Transform)
                {
                    continue;
                }
                Component nc = Construct(c.GetType(), go);
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).m_enabled = b.m_enabled;
                }
                go.m_components.Add(nc);
                ComponentAdded(nc, true);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.m_children)
            {
                if (child.gameObject.m_destroyed)
                {
                    continue;
                }
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.m_parent = go.transform;
                go.transform.m_children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.sizeDelta = rf.sizeDelta;
                rt.anchorMin = rf.anchorMin;
                rt.anchorMax = rf.anchorMax;
                rt.pivot = rf.pivot;
            }
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in UnitySerialization.SerializedFields(from.GetType(), true))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (UnitySerialization.IsLeaf(type))
            {
                return value;
            }
            Type elem = UnitySerialization.ElementType(type);
            if (elem != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                foreach (object item in (IEnumerable)value)
                {
                    list.Add(CopyValue(item, elem, map, depth + 1));
                }
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(elem, list.Count);
                    list.CopyTo(a, 0);
                    return a;
                }
                return list;
            }
            if (depth >= UnitySerialization.MaxDepth)
            {
                return null;
            }
            object copy = UnitySerialization.Create(value.GetType());
            foreach (FieldInfo f in UnitySerialization.SerializedFields(value.GetType(), true))
            {
                f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
            }
            return copy;
        }

        // ---------------------------------------------------------------- Fill
        public static T Fill<T>(T component) where T : Component
        {
            Fill((Component)component);
            return component;
        }

        public static object Fill(Component c)
        {
            s_suppress++;
            try
            {
                List<Type> chain = new List<Type> { c.GetType() };
                FillObject(c, c.gameObject, chain, 0);
            }
            finally
            {
                s_suppress--;
            }
            StartNewTree(c.gameObject);
            return c;
        }

        private static void FillObject(object target, GameObject owner, List<Type> chain, int depth)
        {
            foreach (FieldInfo f in UnitySerialization.SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object cur = f.GetValue(target);
                if (UnitySerialization.IsEngineObject(ft))
                {
                    if (cur is Object o && !Object.IsNull(o))
                    {
                        continue;
                    }
                    object blank = MakeBlank(ft, f.Name, owner, chain, depth);
                    if (blank != null)
                    {
                        f.SetValue(target, blank);
                    }
                    continue;
                }
                if (ft == typeof(string))
                {
                    if (cur == null)
                    {
                        f.SetValue(target, "");
                    }
                    continue;
                }
                Type elem = UnitySerialization.ElementType(ft);
                if (elem != null)
                {
                    if (cur == null)
                    {
                        cur = ft.IsArray ? (object)Array.CreateInstance(elem, 0) : Activator.CreateInstance(ft);
                        f.SetValue(target, cur);
                    }
                    else if (UnitySerialization.IsPlainSerializable(elem) && !elem.IsValueType && !chain.Contains(elem) && depth < FillDepth)
                    {
                        chain.Add(elem);
                        foreach (object item in (IEnumerable)cur)
                        {
                            if (item != null)
                            {
                                FillObject(item, owner, chain, depth + 1);
                            }
                        }
                        chain.RemoveAt(chain.Count - 1);
                    }
                    continue;
                }
                if (UnitySerialization.IsPlainSerializable(ft) && !ft.IsValueType)
                {
                    if (cur == null)
                    {
                        cur = UnitySerialization.Create(ft);
                        f.SetValue(target, cur);
                    }
                    if (!chain.Contains(ft) && depth < FillDepth)
                    {
                        chain.Add(ft);
                        FillObject(cur, owner, chain, depth + 1);
                        chain.RemoveAt(chain.Count - 1);
                    }
                }
            }
        }

        private static object MakeBlank(Type ft, string fieldName, GameObject owner, List<Type> chain, int depth)
        {
            if (ft == typeof(Sprite))
            {
                return new Sprite { name = fieldName };
            }
            if (ft == typeof(Texture2D) || ft == typeof(Texture))
            {
                return new Texture2D(2, 2) { name = fieldName };
            }
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                if (owner == null || ft.IsAbstract || ft.IsInterface)
                {
                    return null;
                }
                GameObject child = new GameObject(fieldName);
                child.transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject))
                {
                    return child;
                }
                if (typeof(Transform).IsAssignableFrom(ft))
                {
                    return child.transform;
                }
                Component comp = child.AddComponent(ft);
                if (!chain.Contains(ft) && depth + 1 < FillDepth)
                {
                    chain.Add(ft);
                    FillObject(comp, child, chain, depth + 1);
                    chain.RemoveAt(chain.Count - 1);
                }
                return comp;
            }
            return null;
        }

        // ---------------------------------------------------------------- Resources
        internal static readonly Dictionary<string, Object> s_resourceCache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();

        internal static Type ResolveType(string name)
        {
            lock (s_typeCache)
            {
                if (s_typeCache.TryGetValue(name, out Type cached))
                {
                    return cached;
                }
                Type found = Type.GetType(name);
                if (found == null)
                {
                    foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        found = asm.GetType(name);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                if (found != null)
                {
                    s_typeCache[name] = found;
                }
                return found;
            }
        }

        private static string LastSegment(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        internal static Object LoadResource(string path, Type type)
        {
            // Assets are read only from JSON files under ResourcesPath, named by the requested
            // path plus ".json", whereas Unity loads imported assets placed in any Resources
            // folder and expects the path without a file extension.
            string file = Path.Combine(ResourcesPath, path + ".json");
            Object result;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string key = "asset:" + path;
                if (!s_resourceCache.TryGetValue(key, out result))
                {
                    if (!File.Exists(file) || type.IsAbstract)
                    {
                        return null;
                    }
                    ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
                    so.name = LastSegment(path);
                    UnitySerialization.Populate(so, JObject.Parse(File.ReadAllText(file)), AssetResolver, 0);
                    FillObject(so, null, new List<Type> { type }, 0);
                    CallMessage(so, "Awake");
                    CallMessage(so, "OnEnable");
                    s_resourceCache[key] = so;
                    result = so;
                }
                return type.IsInstanceOfType(result) ? result : null;
            }
            // A request typed as Object is served only through the prefab branch, so a
            // ScriptableObject asset requested without its type is parsed as a prefab file;
            // Unity's Resources.Load returns the asset of whatever type is stored at the path.
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject root = null;
                if (File.Exists(file))
                {
                    string key = "prefab:" + path;
                    if (!s_resourceCache.TryGetValue(key, out result))
                    {
                        result = BuildPrefab(JObject.Parse(File.ReadAllText(file)), LastSegment(path));
                        s_resourceCache[key] = result;
                    }
                    root = (GameObject)result;
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    // When no file exists, a concrete component type still gets a fresh GameObject
                    // carrying that component with its unset engine-object fields filled, cached
                    // per path and type; Unity's Resources.Load returns null for a path with no
                    // asset.
                    string key = "generated:" + path + "|" + type.FullName;
                    if (!s_resourceCache.TryGetValue(key, out result))
                    {
                        GameObject go;
                        s_suppress++;
                        try
                        {
                            go = new GameObject(LastSegment(path), true);
                            Component c = go.AddComponent(type);
                            FillObject(c, go, new List<Type> { type }, 0);
                        }
                        finally
                        {
                            s_suppress--;
                        }
                        result = go;
                        s_resourceCache[key] = result;
                    }
                    root = (GameObject)result;
                }
                if (root == null)
                {
                    return null;
                }
                if (type == typeof(GameObject) || type == typeof(Object))
                {
                    return root;
                }
                return root.GetComponent(type);
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                // Sprites and textures are never read from disk: any path yields a blank object
                // named after its last segment, even when no file exists, while Unity returns null
                // when nothing is stored at the path.
                string key = "art:" + path + "|" + type.Name;
                if (!s_resourceCache.TryGetValue(key, out result))
                {
                    result = (Object)MakeBlank(type, LastSegment(path), null, null, 0);
                    s_resourceCache[key] = result;
                }
                return result;
            }
            // Any other asset type, such as an AudioClip, gives null in this stub, unlike Unity,
            // which loads such an asset when one is stored at the path.
            return null;
        }

        private static object AssetResolver(JToken token, Type type)
        {
            if (token.Type == JTokenType.String)
            {
                string s = (string)token;
                if (s.StartsWith("res:", StringComparison.Ordinal))
                {
                    return LoadResource(s.Substring(4), type);
                }
            }
            return null;
        }

        // ---- prefab files ----
        private static GameObject BuildPrefab(JObject jo, string defaultName)
        {
            List<KeyValuePair<Component, JObject>> fields = new List<KeyValuePair<Component, JObject>>();
            GameObject root;
            s_suppress++;
            try
            {
                root = BuildPrefabNode(jo, defaultName, null, fields);
                Func<JToken, Type, object> resolver = (token, type) => PrefabResolver(root, token, type);
                foreach (KeyValuePair<Component, JObject> p in fields)
                {
                    PopulateWithProperties(p.Key, p.Value, resolver);
                }
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    if (!(c is Transform))
                    {
                        FillObject(c, c.gameObject, new List<Type> { c.GetType() }, 0);
                    }
                }
            }
            finally
            {
                s_suppress--;
            }
            return root;
        }

        private static GameObject BuildPrefabNode(JObject jo, string defaultName, GameObject parent, List<KeyValuePair<Component, JObject>> fields)
        {
            GameObject go = new GameObject((string)jo["name"] ?? defaultName, parent == null);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            if (jo["tag"] != null)
            {
                go.tag = (string)jo["tag"];
            }
            if (jo["active"] != null)
            {
                go.m_activeSelf = (bool)jo["active"];
            }
            List<Component> claimed = new List<Component>();
            if (jo["components"] is JArray comps)
            {
                foreach (JObject cj in comps)
                {
                    string typeName = (string)cj["type"];
                    Type t = ResolveType(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.LogError("Prefab '" + defaultName + "': unknown component type " + typeName);
                        continue;
                    }
                    Component c = null;
                    foreach (Component existing in go.m_components)
                    {
                        if (existing.GetType() == t && !claimed.Contains(existing))
                        {
                            c = existing;
                            break;
                        }
                    }
                    if (c == null)
                    {
                        c = go.AddComponent(t);
                    }
                    claimed.Add(c);
                    if (cj["fields"] is JObject fj)
                    {
                        fields.Add(new KeyValuePair<Component, JObject>(c, fj));
                    }
                }
            }
            if (jo["children"] is JArray children)
            {
                foreach (JObject child in children)
                {
                    BuildPrefabNode(child, "GameObject", go, fields);
                }
            }
            return go;
        }

        private static void PopulateWithProperties(Component c, JObject fj, Func<JToken, Type, object> resolver)
        {
            UnitySerialization.Populate(c, fj, resolver, 0);
            HashSet<string> fieldNames = new HashSet<string>();
            foreach (FieldInfo f in UnitySerialization.SerializedFields(c.GetType()))
            {
                fieldNames.Add(f.Name);
            }
            foreach (KeyValuePair<string, JToken> kv in fj)
            {
                if (fieldNames.Contains(kv.Key))
                {
                    continue;
                }
                PropertyInfo p = c.GetType().GetProperty(kv.Key, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(c, UnitySerialization.Read(kv.Value, p.PropertyType, p.CanRead ? p.GetValue(c) : null, resolver, 0));
                }
                else
                {
                    Debug.LogWarning("Prefab field " + c.GetType().Name + "." + kv.Key + " not found");
                }
            }
        }

        private static object PrefabResolver(GameObject root, JToken token, Type type)
        {
            if (token.Type != JTokenType.String)
            {
                return null;
            }
            string s = (string)token;
            if (s.StartsWith("res:", StringComparison.Ordinal))
            {
                return LoadResource(s.Substring(4), type);
            }
            Transform t = s == "" || s == "." ? root.transform : root.transform.Find(s);
            if (t == null)
            {
                Debug.LogWarning("Prefab '" + root.name + "': no object at path '" + s + "'");
                return null;
            }
            if (type == typeof(GameObject))
            {
                return t.gameObject;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return t.GetComponent(type);
            }
            return null;
        }
    }
}
