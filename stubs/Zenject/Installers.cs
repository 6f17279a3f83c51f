// Stand-in for Zenject's installers: MonoInstaller (a MonoBehaviour on the context's object, injected
// from its context before InstallBindings; its Start is a plain MonoBehaviour Start) and
// ScriptableObjectInstaller<T>.
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        [Inject] private DiContainer m_container;

        protected DiContainer Container
        {
            get { return m_container; }
        }

        public virtual void InstallBindings()
        {
        }

        public virtual void Start()
        {
        }
    }

    public class ScriptableObjectInstaller : ScriptableObject
    {
        public virtual void InstallBindings()
        {
        }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
