// Stand-in helper of the Firebase SDK (internal, namespace Firebase): Firebase raises its static events
// (messages, tokens, dynamic links) on the app's main thread. Each handler keeps the
// SynchronizationContext that was current when it was added (the engine's main-thread context inside
// a frame) and is raised through it; a handler added outside any context is called directly.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Firebase
{
    internal sealed class MainThreadHandlers<TArgs> where TArgs : EventArgs
    {
        private readonly List<KeyValuePair<EventHandler<TArgs>, SynchronizationContext>> m_handlers =
            new List<KeyValuePair<EventHandler<TArgs>, SynchronizationContext>>();

        public void Add(EventHandler<TArgs> handler)
        {
            lock (m_handlers)
            {
                m_handlers.Add(new KeyValuePair<EventHandler<TArgs>, SynchronizationContext>(handler, SynchronizationContext.Current));
            }
        }

        public void Remove(EventHandler<TArgs> handler)
        {
            lock (m_handlers)
            {
                int index = m_handlers.FindLastIndex(entry => entry.Key == handler);
                if (index >= 0)
                {
                    m_handlers.RemoveAt(index);
                }
            }
        }

        public int Count
        {
            get
            {
                lock (m_handlers)
                {
                    return m_handlers.Count;
                }
            }
        }

        // Raises the event for every handler; the sender is null, as for the SDK's static events.
        public void Raise(TArgs args)
        {
            List<KeyValuePair<EventHandler<TArgs>, SynchronizationContext>> handlers;
            lock (m_handlers)
            {
                handlers = new List<KeyValuePair<EventHandler<TArgs>, SynchronizationContext>>(m_handlers);
            }
            foreach (var entry in handlers)
            {
                Raise(entry.Key, entry.Value, args);
            }
        }

        public static void Raise(EventHandler<TArgs> handler, SynchronizationContext context, TArgs args)
        {
            if (context != null)
            {
                context.Post(_ => handler(null, args), null);
            }
            else
            {
                handler(null, args);
            }
        }
    }

    internal static class StandInIds
    {
        // A hex id derived from the data folder and a purpose, so each installation (data folder) has
        // ids of its own that stay the same across runs.
        public static string FromDataFolder(string purpose, int length)
        {
            string folder = UnityEngine.Application.persistentDataPath ?? "";
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(purpose + "|" + folder));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant().Substring(0, length);
            }
        }
    }
}
