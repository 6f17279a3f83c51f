using Signals;
using UnityEngine;
using Zenject;

namespace Services
{
    /// <summary>
    /// Watches the device's reachability and tells the game when the connection comes back; a lost
    /// connection is told when an action checks it (CheckInternetConnection).
    /// </summary>
    public class InternetManager : MonoBehaviour
    {
        [Inject] private SignalBus _signalBus;

        private bool _isConnected;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _isConnected = CheckInternetConnectionSilent();
        }

        private void Update()
        {
            var connected = CheckInternetConnectionSilent();
            if (connected == _isConnected)
                return;

            _isConnected = connected;
            if (connected)
                _signalBus.Fire<YesInternetConnectionSignal>();
        }

        /// <summary>
        /// Offline also fires NoInternetConnectionSignal, so the player is told.
        /// </summary>
        public bool CheckInternetConnection()
        {
            var connected = CheckInternetConnectionSilent();
            if (!connected)
                _signalBus.Fire<NoInternetConnectionSignal>();
            return connected;
        }

        public bool CheckInternetConnectionSilent()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
