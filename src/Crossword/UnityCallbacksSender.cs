/*
 * A MonoBehaviour that persists across scene loads and re-raises Unity's application focus, pause
 * and quit callbacks as events. It also stores the advertising identifier once the asynchronous
 * request reports it.
 */
using System;
using UnityEngine;

namespace Crossword
{
    public class UnityCallbacksSender : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty handler, so it has at least one subscriber and raising
        /// it is harmless when nobody else listens.
        /// </summary>
        public event EventHandler<bool> ApplicationFocusChangedEvent = (sender, b) => { };
        public event EventHandler<bool> ApplicationPauseChangedEvent = (sender, b) => { };
        public event Action ApplicationQuitEvent = () => { };

        public string AdvertisingId { get; private set; } = string.Empty;

        private void Awake()
        {
            DontDestroyOnLoad(this);
            Application.RequestAdvertisingIdentifierAsync(
                delegate(string advertisingId, bool trackingEnabled, string error)
                {
                    // AdvertisingId stays empty until this callback runs; the tracking flag and
                    // error are ignored.
                    AdvertisingId = advertisingId;
                }
            );
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            ApplicationPauseChangedEvent?.Invoke(this, pauseStatus);
        }

        private void OnApplicationQuit()
        {
            ApplicationQuitEvent?.Invoke();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            ApplicationFocusChangedEvent?.Invoke(this, hasFocus);
        }
    }
}
