// Stand-in for Zenject's contexts and kernel: ProjectContext (the one project container, kept across
// scene loads), SceneContext (its scene's installers; parent = the project container; injects every
// MonoBehaviour of its scene) and MonoKernel, the MonoBehaviour that runs IInitializable.Initialize in
// its Start, ITickable.Tick in its Update, and IDisposable.Dispose then ILateDisposable.LateDispose
// when it is destroyed with its context.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        private readonly List<ScriptableObjectInstaller> m_scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        public List<ScriptableObjectInstaller> ScriptableObjectInstallers
        {
            get { return m_scriptableObjectInstallers; }
        }

        public DiContainer Container { get; private set; }

        // The context installs in its Awake (as Zenject's contexts do, first in the scene), with the
        // installers that sit next to it on its object. Its kernel is made first, so the kernel's Start
        // (Initialize) comes before the installers' Start.
        protected void Install(DiContainer container, List<MonoBehaviour> injectables)
        {
            MonoKernel kernel = gameObject.AddComponent<MonoKernel>();
            Container = container;
            foreach (ScriptableObjectInstaller installer in m_scriptableObjectInstallers)
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (MonoInstaller installer in GetComponents<MonoInstaller>())
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (MonoBehaviour behaviour in injectables)
            {
                if (!DiContainer.IsInjected(behaviour))
                {
                    container.Inject(behaviour);
                }
            }
            container.ResolveRoots();
            kernel.Setup(container);
        }
    }

    public class ProjectContext : Context
    {
        private static ProjectContext s_instance;

        public static bool HasInstance
        {
            get { return s_instance != null; }
        }

        public static ProjectContext Instance
        {
            get { return s_instance; }
        }

        private void Awake()
        {
            s_instance = this;
            DontDestroyOnLoad(gameObject);
            var container = new DiContainer();
            container.DefaultParent = transform;
            Install(container, new List<MonoBehaviour>());
        }
    }

    public class SceneContext : Context
    {
        private void Awake()
        {
            var container = new DiContainer(ProjectContext.HasInstance ? ProjectContext.Instance.Container : null);
            container.SceneTransform = transform;
            // Zenject injects the objects the scene holds when its context runs.
            var injectables = new List<MonoBehaviour>();
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            {
                injectables.AddRange(root.GetComponentsInChildren<MonoBehaviour>(true));
            }
            Install(container, injectables);
        }
    }

    public class MonoKernel : MonoBehaviour
    {
        private List<IInitializable> m_initializables = new List<IInitializable>();
        private List<ITickable> m_tickables = new List<ITickable>();
        private List<IDisposable> m_disposables = new List<IDisposable>();
        private List<ILateDisposable> m_lateDisposables = new List<ILateDisposable>();

        internal void Setup(DiContainer container)
        {
            m_initializables = container.LocalInstances<IInitializable>();
            m_tickables = container.LocalInstances<ITickable>();
            m_disposables = container.LocalInstances<IDisposable>();
            m_lateDisposables = container.LocalInstances<ILateDisposable>();
        }

        private void Start()
        {
            foreach (IInitializable initializable in m_initializables)
            {
                initializable.Initialize();
            }
        }

        private void Update()
        {
            foreach (ITickable tickable in m_tickables)
            {
                tickable.Tick();
            }
        }

        private void OnDestroy()
        {
            for (int i = m_disposables.Count - 1; i >= 0; i--)
            {
                m_disposables[i].Dispose();
            }
            for (int i = m_lateDisposables.Count - 1; i >= 0; i--)
            {
                m_lateDisposables[i].LateDispose();
            }
        }
    }
}
