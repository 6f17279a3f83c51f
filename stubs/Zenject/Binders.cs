// Stand-in for Zenject's binder chain types (Bind<T>().To<T>().From...().AsSingle().NonLazy()), only the
// links the installers chain.
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class NonLazyBinder
    {
        internal readonly BindInfo BindInfo;

        internal NonLazyBinder(BindInfo bindInfo)
        {
            BindInfo = bindInfo;
        }

        // The instance is made when install ends, not on first use.
        public void NonLazy()
        {
            BindInfo.NonLazy = true;
        }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : NonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        // One instance, shared by every contract of the binding.
        public NonLazyBinder AsSingle()
        {
            BindInfo.Scope = ScopeTypes.Single;
            return this;
        }
    }

    public class NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }
    }

    public class FromBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        // Instantiates the Resources prefab on first use, injects its hierarchy and takes the component
        // from its children.
        public NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            BindInfo.Provider = info =>
            {
                GameObject prefab = DiContainer.LoadPrefab(resourcePath, info.ConcreteType);
                object component = null;
                info.Container.InstantiatePrefab(prefab, instance =>
                {
                    component = instance.GetComponentInChildren(info.ConcreteType, true);
                    info.Remember(component);
                });
                return component;
            };
            return new NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo);
        }

        // The asset itself (not a copy), injected once.
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromScriptableObjectResource(string resourcePath)
        {
            BindInfo.Provider = info =>
            {
                Object asset = Resources.Load(resourcePath, info.ConcreteType);
                if (asset == null)
                {
                    throw new ZenjectException("Could not find ScriptableObject of type '" + info.ConcreteType + "' at resource location '" + resourcePath + "'.");
                }
                info.Remember(asset);
                info.Container.Inject(asset);
                return asset;
            };
            return new ScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo);
        }
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance<TConcrete>(TConcrete instance)
        {
            BindInfo.Scope = ScopeTypes.Single;
            BindInfo.Instance = instance;
            BindInfo.HasInstance = true;
            return new ScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinder
    {
        internal ConcreteIdBinderGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public FromBinder To<TConcrete>() where TConcrete : TContract
        {
            BindInfo.ConcreteType = typeof(TConcrete);
            return new FromBinder(BindInfo);
        }
    }

    public class ConcreteIdBinderNonGeneric : FromBinder
    {
        internal ConcreteIdBinderNonGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        /// <summary>
        /// Nothing checks that TConcrete derives from each contract of the binding, unlike Zenject,
        /// which asserts that when To is called; here a mismatch surfaces only later, when the
        /// resolved object is cast or set into a field.
        /// </summary>
        public FromBinder To<TConcrete>()
        {
            BindInfo.ConcreteType = typeof(TConcrete);
            return new FromBinder(BindInfo);
        }
    }
}
