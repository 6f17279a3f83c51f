// Stand-in for UnityEngine.Application (a release build on an Android device: isEditor false), RuntimePlatform and
// NetworkReachability. persistentDataPath and internetReachability come from the Engine class.

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            handler?.Invoke(condition, stackTrace, type);
        }

        public static string persistentDataPath
        {
            get { return Engine.PersistentDataPath; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string identifier
        {
            get { return Engine.ApplicationIdentifier; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get { return Engine.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// Nothing is opened here, unlike Unity, which hands the URL to the device; the URL is only
        /// added to Engine.OpenedUrls and logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        // The stand-in device gives no advertising id: the callback never runs (the scripts allow it).
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }
    }
}
