/*
 * Holds the last opened pack and level indices, loading them from PlayerPrefs in Initialize (-1
 * when a key is absent) and writing them back in Dispose or SaveAll.
 */
using System;
using UnityEngine;
using Zenject;
using Extensions;

namespace Services
{
    public class AppData : IInitializable, IDisposable
    {
        private int m_lastPack = -1;

        private int m_lastLevel = -1;

        public event Action OnLastLevelChanged;

        public int LastPack
        {
            get => m_lastPack;
            set => m_lastPack = value;
        }

        public int LastLevel
        {
            get => m_lastLevel;
            set
            {
                m_lastLevel = value;
                // Raised on every assignment, even when the value is unchanged; setting LastPack
                // raises nothing.
                OnLastLevelChanged.SafeInvoke();
            }
        }

        public void Initialize()
        {
            m_lastPack = PlayerPrefs.GetInt("m_lastPack", -1);
            m_lastLevel = PlayerPrefs.GetInt("m_lastLevel", -1);
        }

        public void Dispose()
        {
            SaveAll();
        }

        public void SaveAll()
        {
            PlayerPrefs.SetInt("m_lastPack", m_lastPack);
            PlayerPrefs.SetInt("m_lastLevel", m_lastLevel);
        }
    }
}
