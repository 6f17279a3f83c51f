// Stand-in for Zenject's DiContainer: bindings by contract type, resolution that walks up to the parent
// container, field injection ([Inject] fields of every class level, private ones included) and the
// instantiate helpers the installers call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    internal enum ScopeTypes
    {
        Transient,
        Single
    }

    // One Bind... statement: its contracts, how an instance is made, and its scope.
    internal class BindInfo
    {
        public readonly DiContainer Container;
        public readonly List<Type> Contracts = new List<Type>();
        public Type ConcreteType;
        public ScopeTypes Scope = ScopeTypes.Transient;
        public bool NonLazy;
        public Func<BindInfo, object> Provider;   // null: FromNew
        public bool HasInstance;
        public object Instance;

        public BindInfo(DiContainer container)
        {
            Container = container;
        }

        // Singles are remembered before injection, so circular field injection finds them.
        public void Remember(object instance)
        {
            if (Scope == ScopeTypes.Single)
            {
                Instance = instance;
                HasInstance = true;
            }
        }
    }

    public class DiContainer
    {
        private static readonly ConditionalWeakTable<object, object> s_injected = new ConditionalWeakTable<object, object>();

        private readonly DiContainer m_parent;
        private readonly List<BindInfo> m_bindings = new List<BindInfo>();

        // Prefabs are instantiated under this transform (project context) or, when null, at the root
        // of the scene of SceneTransform (scene context), as Zenject does.
        internal Transform DefaultParent;
        internal Transform SceneTransform;

        public DiContainer(DiContainer parent = null)
        {
            m_parent = parent;
            BindInfo self = Register(new[] { typeof(DiContainer) });
            self.Instance = this;
            self.HasInstance = true;
            self.Scope = ScopeTypes.Single;
            MarkInjected(this);
        }

        internal DiContainer ParentContainer
        {
            get { return m_parent; }
        }

        internal BindInfo Register(IEnumerable<Type> contracts)
        {
            var info = new BindInfo(this);
            info.Contracts.AddRange(contracts);
            m_bindings.Add(info);
            return info;
        }

        // ---- binding ----

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            BindInfo info = Register(new[] { typeof(TContract) });
            info.ConcreteType = typeof(TContract);
            return new ConcreteIdBinderGeneric<TContract>(info);
        }

        public ConcreteIdBinderNonGeneric Bind<TContract1, TContract2, TContract3>()
        {
            BindInfo info = Register(new[] { typeof(TContract1), typeof(TContract2), typeof(TContract3) });
            return new ConcreteIdBinderNonGeneric(info);
        }

        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            var contracts = new List<Type> { typeof(T) };
            contracts.AddRange(typeof(T).GetInterfaces());
            BindInfo info = Register(contracts);
            info.ConcreteType = typeof(T);
            return new FromBinderNonGeneric(info);
        }

        public void BindFactory<TContract, TFactory>() where TFactory : PlaceholderFactory<TContract>
        {
            // Zenject's BindFactory returns a binder that says how each TContract is made; this
            // one returns nothing, so the factory is only created with new and injected like any
            // other single binding.
            BindInfo info = Register(new[] { typeof(TFactory) });
            info.ConcreteType = typeof(TFactory);
            info.Scope = ScopeTypes.Single;
        }

        public MemoryPoolBinder<TItemContract> BindMemoryPool<TItemContract, TPoolConcrete>()
            where TItemContract : Component
            where TPoolConcrete : MonoMemoryPool<TItemContract>
        {
            BindInfo info = Register(new[] { typeof(TPoolConcrete) });
            info.ConcreteType = typeof(TPoolConcrete);
            info.Scope = ScopeTypes.Single;
            return new MemoryPoolBinder<TItemContract>(info);
        }

        // ---- resolving ----

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        internal object Resolve(Type contract)
        {
            object result = TryResolve(contract);
            if (result == null)
            {
                throw new ZenjectException("Unable to resolve '" + contract + "'.");
            }
            return result;
        }

        internal object TryResolve(Type contract)
        {
            for (DiContainer c = this; c != null; c = c.m_parent)
            {
                BindInfo found = null;
                foreach (BindInfo info in c.m_bindings)
                {
                    if (info.Contracts.Contains(contract))
                    {
                        if (found != null)
                        {
                            throw new ZenjectException("Found multiple matches when only one was expected for type '" + contract + "'.");
                        }
                        found = info;
                    }
                }
                if (found != null)
                {
                    return c.GetInstance(found);
                }
            }
            return null;
        }

        internal object GetInstance(BindInfo info)
        {
            // Zenject queues a FromInstance object and injects it when install ends, even if
            // nothing ever resolves it; here an instance that is never resolved is never injected
            // by its binding.
            if (info.HasInstance)
            {
                if (!IsInjected(info.Instance))
                {
                    // FromInstance objects are injected once, on first use, if nobody did so yet.
                    Inject(info.Instance);
                }
                return info.Instance;
            }
            if (info.Provider != null)
            {
                return info.Provider(info);
            }
            if (typeof(Component).IsAssignableFrom(info.ConcreteType))
            {
                throw new ZenjectException("Cannot create component '" + info.ConcreteType + "' with new; bind it from a prefab or an instance.");
            }
            // Only a parameterless constructor is used (non-public ones included), unlike Zenject,
            // which passes resolved arguments to the constructor, so a class whose constructors
            // all take parameters fails here in Activator.
            object instance = Activator.CreateInstance(info.ConcreteType, true);
            info.Remember(instance);
            Inject(instance);
            return instance;
        }

        // ---- injection ----

        internal void Inject(object injectable)
        {
            MarkInjected(injectable);
            for (Type t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                // Only [Inject] fields are filled, unlike Zenject, which also sets [Inject]
                // properties and calls [Inject] methods after the fields.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(InjectAttribute), false))
                    {
                        continue;
                    }
                    object value = TryResolve(field.FieldType);
                    if (value == null)
                    {
                        throw new ZenjectException("Unable to resolve '" + field.FieldType + "' while injecting field '" + field.Name + "' of '" + injectable.GetType() + "'.");
                    }
                    field.SetValue(injectable, value);
                }
            }
        }

        internal static bool IsInjected(object o)
        {
            return s_injected.TryGetValue(o, out _);
        }

        private static void MarkInjected(object o)
        {
            s_injected.AddOrUpdate(o, null);
        }

        internal void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        // ---- instantiation ----

        public TContract Instantiate<TContract>()
        {
            // As in GetInstance, no constructor arguments are resolved here, unlike Zenject's
            // Instantiate, which injects them.
            object instance = Activator.CreateInstance(typeof(TContract), true);
            Inject(instance);
            return (TContract)instance;
        }

        public TComponent InstantiateComponent<TComponent>(GameObject gameObject) where TComponent : Component
        {
            // The component's Awake runs when it is added, before injection, as in Zenject.
            TComponent component = gameObject.AddComponent<TComponent>();
            Inject(component);
            return component;
        }

        public GameObject InstantiatePrefabResource(string resourcePath)
        {
            return InstantiatePrefab(LoadPrefab(resourcePath, typeof(GameObject)), null);
        }

        public TComponent InstantiatePrefabResourceForComponent<TComponent>(string resourcePath)
        {
            GameObject instance = InstantiatePrefab(LoadPrefab(resourcePath, typeof(TComponent)), null);
            return instance.GetComponentInChildren<TComponent>(true);
        }

        internal static GameObject LoadPrefab(string resourcePath, Type type)
        {
            Object loaded = Resources.Load(resourcePath, type);
            if (loaded == null)
            {
                throw new ZenjectException("Could not find prefab at resource location '" + resourcePath + "'.");
            }
            return loaded is Component component ? component.gameObject : (GameObject)loaded;
        }

        // The copy is made inactive, injected, then activated, so its Awake runs after injection (as
        // Zenject does). It lands under the context (project) or in the context's scene.
        internal GameObject InstantiatePrefab(GameObject prefab, Action<GameObject> beforeInject)
        {
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject instance = DefaultParent != null ? Object.Instantiate(prefab, DefaultParent) : Object.Instantiate(prefab);
            prefab.SetActive(wasActive);
            if (DefaultParent == null && SceneTransform != null)
            {
                instance.transform.SetParent(SceneTransform, false);
                instance.transform.SetParent(null, false);
            }
            beforeInject?.Invoke(instance);
            InjectGameObject(instance);
            instance.SetActive(wasActive);
            return instance;
        }

        // Lifecycle objects are created when install ends (Zenject's kernel takes them then), after
        // the NonLazy bindings, in binding order.
        internal void ResolveRoots()
        {
            foreach (BindInfo info in m_bindings.ToArray())
            {
                if (info.NonLazy)
                {
                    GetInstance(info);
                }
            }
        }

        internal List<T> LocalInstances<T>()
        {
            var list = new List<T>();
            foreach (BindInfo info in m_bindings.ToArray())
            {
                if (info.Contracts.Contains(typeof(T)))
                {
                    list.Add((T)GetInstance(info));
                }
            }
            return list;
        }
    }
}
