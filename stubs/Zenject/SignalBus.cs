// Stand-in for Zenject's signals: SignalBus (declare, subscribe, fire, unsubscribe), SignalBusInstaller
// and the DeclareSignal extension. A bus in a sub-container hands signals it does not declare to the
// parent container's bus.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public class SignalBus
    {
        private class Subscription
        {
            public object Token;
            public Action<object> Handler;
        }

        private readonly Dictionary<Type, List<Subscription>> m_declarations = new Dictionary<Type, List<Subscription>>();

        [Inject] private DiContainer m_container;

        private SignalBus ParentBus
        {
            get { return m_container.ParentContainer == null ? null : (SignalBus)m_container.ParentContainer.TryResolve(typeof(SignalBus)); }
        }

        internal void Declare(Type signalType)
        {
            if (m_declarations.ContainsKey(signalType))
            {
                throw new ZenjectException("Signal '" + signalType + "' is declared twice.");
            }
            m_declarations.Add(signalType, new List<Subscription>());
        }

        private List<Subscription> GetDeclaration(Type signalType)
        {
            if (m_declarations.TryGetValue(signalType, out List<Subscription> subscriptions))
            {
                return subscriptions;
            }
            SignalBus parent = ParentBus;
            if (parent == null)
            {
                throw new ZenjectException("Undeclared signal '" + signalType + "'.");
            }
            return parent.GetDeclaration(signalType);
        }

        public void Subscribe<TSignal>(Action<TSignal> callback)
        {
            Add(typeof(TSignal), callback, signal => callback((TSignal)signal));
        }

        public void Subscribe<TSignal>(Action callback)
        {
            Add(typeof(TSignal), callback, signal => callback());
        }

        public void Unsubscribe<TSignal>(Action<TSignal> callback)
        {
            Remove(typeof(TSignal), callback);
        }

        public void Unsubscribe<TSignal>(Action callback)
        {
            Remove(typeof(TSignal), callback);
        }

        private void Add(Type signalType, Delegate token, Action<object> handler)
        {
            List<Subscription> subscriptions = GetDeclaration(signalType);
            if (subscriptions.Exists(s => s.Token.Equals(token)))
            {
                throw new ZenjectException("Tried subscribing to signal '" + signalType + "' twice with the same callback.");
            }
            subscriptions.Add(new Subscription { Token = token, Handler = handler });
        }

        private void Remove(Type signalType, Delegate token)
        {
            List<Subscription> subscriptions = GetDeclaration(signalType);
            int index = subscriptions.FindIndex(s => s.Token.Equals(token));
            if (index < 0)
            {
                throw new ZenjectException("Called unsubscribe for signal '" + signalType + "' but could not find the corresponding subscribe.");
            }
            subscriptions.RemoveAt(index);
        }

        public void Fire<TSignal>()
        {
            Fire(Activator.CreateInstance<TSignal>());
        }

        // Handlers run at once, over a copy of the list, so they may subscribe or unsubscribe.
        public void Fire<TSignal>(TSignal signal)
        {
            foreach (Subscription subscription in GetDeclaration(signal.GetType()).ToArray())
            {
                subscription.Handler(signal);
            }
        }
    }

    public static class SignalBusInstaller
    {
        public static void Install(DiContainer container)
        {
            container.Bind<SignalBus>().AsSingle();
        }
    }

    public static class SignalExtensions
    {
        /// <summary>
        /// This stub resolves the bus at once, so SignalBusInstaller.Install must already have run
        /// on the container. In Zenject, DeclareSignal only adds a declaration binding that the bus
        /// collects when it is created, so the order does not matter there.
        /// </summary>
        public static void DeclareSignal<TSignal>(this DiContainer container)
        {
            container.Resolve<SignalBus>().Declare(typeof(TSignal));
        }
    }
}
