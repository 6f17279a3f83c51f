/*
 * Wraps the Firebase SDK in a component that survives scene loads. It sets Remote Config defaults,
 * checks SDK dependencies, requests messaging permission and signs in anonymously, and after
 * sign-in succeeds it fetches and activates Remote Config. Push messages and dynamic links arrive
 * through static SDK events. Their payloads become ActiveGameModel entries in PendingGames, invite
 * ids in DeepLinks, and popup signals on the SignalBus. Outgoing invite links carry the player's
 * user id as InviteId, which the receiving side's link handler reads back. Storage downloads need
 * the storage instance that is assigned on sign-in or by LoadAsStream.
 */
using System;
using Firebase;
using Firebase.DynamicLinks;
using Firebase.Messaging;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UI.View;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Firebase.Auth;
using Firebase.Storage;
using Firebase.RemoteConfig;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using Signals;
using Models;
using System.Collections.Generic;
using Extensions;
using UI;
using UI.Controllers.Popups;

using Crossword;

namespace Firebase
{
    public class FirebaseManager : MonoBehaviour
    {
        [Inject] GameParamsScriptableObject _paramsScriptableObject;

        [Inject] SignalBus _signalBus;

        [UsedImplicitly]
        [Inject] private PlayerProfile _playerProfile;

        /// <summary>
        /// Each event starts with an empty delegate, so raising it works even when nothing has
        /// subscribed.
        /// </summary>
        public event Action FirebaseReadyEvent = delegate {};
        public event Action FirebaseConfigRecievedEvent = delegate {};
        /// <summary>
        /// Raised by OnTokenReceived with the new registration token as its argument.
        /// </summary>
        public event EventHandler<string> FirebaseTokenRecievedEvent = delegate {};
        public event EventHandler<string> FirebaseGameInviteRecievedEvent = delegate { };

        /// <summary>
        /// Invite ids from received dynamic links, in arrival order; DeepLinks returns this same
        /// queue object, not a copy.
        /// </summary>
        private Queue<String> _deepLinks = new Queue<String>();
        /// <summary>
        /// Game states decoded from push messages that have a status entry; each such message is
        /// queued whether or not a popup signal fires.
        /// </summary>
        private Queue<ActiveGameModel> _pendingGames = new Queue<ActiveGameModel>();
        public Queue<string> DeepLinks
        {
            get
            {
                return _deepLinks;
            }
        }

        public Queue<ActiveGameModel> PendingGames
        {
            get
            {
                return _pendingGames;
            }
        }

        /// <summary>
        /// Assigned on successful sign-in and by LoadAsStream; LoadFile reads it but never assigns
        /// it.
        /// </summary>
        private FirebaseStorage _storage;
        private FirebaseAuth _auth;

        /// <summary>
        /// IsReady becomes true only when the dependency check reports Available; AuthComplete
        /// becomes true only after anonymous sign-in succeeds.
        /// </summary>
        public bool IsReady { get; set; }
        public bool IsTokenRecieved { get; set; }
        public bool AuthComplete { get; set; }

        private string _firebaseToken;


        /// <summary>
        /// Set in Awake to Application.persistentDataPath; LoadFile saves its downloads under it.
        /// </summary>
        public string path;

        /// <summary>
        /// Sentinel value: CreateAndDisplayShortLinkAsync refuses to build short links while
        /// kDynamicLinksDomain equals it.
        /// </summary>
        private const string kInvalidDynamicLinksDomain = "THIS_IS_AN_INVALID_DOMAIN";
        private const string kDynamicLinksDomainInvalidError =
            "kDynamicLinksDomain is not valid, link shortening will fail.\n" +
            "To resolve this:\n" +
            "* Goto the Firebase console https://firebase.google.com/console/\n" +
            "* Click on the Dynamic Links tab\n" +
            "* Copy the domain e.g x20yz.app.goo.gl\n" +
            "* Replace the value of kDynamicLinksDomain with the copied domain.\n";

        /// <summary>
        /// Domain given to every DynamicLinkComponents that CreateDynamicLinkComponents builds.
        /// </summary>
        public string kDynamicLinksDomain = "invite-links.example";


        void Awake()
        {
            // Keeps this object, and the SDK event handlers it attaches, alive across scene loads.
            DontDestroyOnLoad(this);
            path = Application.persistentDataPath;
        }

        /// <summary>
        /// Until fetched data is activated, GetRemoteConfigValue returns these values, so Start
        /// runs this before anything can read config.
        /// </summary>
        private void InitDefaultRemoteConfig()
        {
            Dictionary<string, object> defaults = new Dictionary<string, object>();

            defaults.Add("server_url", "https://game-server.example/");
            defaults.Add("pve_win_screen_behavior", "next_level");
            defaults.Add("deeplink_img_url", "https://images.example/invite.png");


            FirebaseRemoteConfig.SetDefaults(defaults);
            Debug.LogError("Init defaults remote config");
        }

        /// <summary>
        /// Returns the currently active value: a default from InitDefaultRemoteConfig until
        /// GetRemoteConfig activates fetched data.
        /// </summary>
        public ConfigValue GetRemoteConfigValue(string key)
        {
            return FirebaseRemoteConfig.GetValue(key);
        }

        void Start()
        {
            InitDefaultRemoteConfig();

            _signalBus.Subscribe<YesInternetConnectionSignal>(OnInternetConnectionRecovered);


            FirebaseMessaging.MessageReceived += OnMessageReceived;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            DynamicLinks.DynamicLinks.DynamicLinkReceived += OnDynamicLink;


            Debug.Log("Start firebase init");
            // Messaging permission and sign-in start only when every dependency is available. Any
            // other status is only logged and leaves IsReady false, so later connection-recovery
            // signals do nothing.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    IsReady = true;
                    Debug.Log("firebase init complete");

                    InitMessaging();
                    SignInAnonimously();
                }
                else
                {
                    Debug.LogError(String.Format(
                        "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
        }

        /// <summary>
        /// Retries anonymous sign-in when the connection returns, but only after the dependency
        /// check has passed. Each successful retry also fetches Remote Config again.
        /// </summary>
        void OnInternetConnectionRecovered(YesInternetConnectionSignal obj)
        {
            if (IsReady)
            {
                SignInAnonimously();
            }
        }


        /// <summary>
        /// Returns true only for a task that finished without being canceled or faulted. For a
        /// faulted task, each flattened inner exception is logged, prefixed with the Firebase error
        /// name when it is a FirebaseException. Example: a fault holding one FirebaseException logs
        /// "Error.&lt;name&gt;: " plus the exception text and returns false.
        /// </summary>
        protected bool LogTaskCompletion(Task task, string operation)
        {
            bool complete = false;
            if (task.IsCanceled)
            {
                Debug.Log(operation + " canceled.");
            }
            else if (task.IsFaulted)
            {
                Debug.Log(operation + " encounted an error.");
                foreach (Exception exception in task.Exception.Flatten().InnerExceptions)
                {
                    string errorCode = "";
                    FirebaseException firebaseEx = exception as FirebaseException;
                    if (firebaseEx != null)
                    {
                        errorCode = String.Format("Error.{0}: ",
                          ((Error)firebaseEx.ErrorCode).ToString());
                    }

                    Debug.Log(errorCode + exception.ToString());
                }
            }
            else if (task.IsCompleted)
            {
                Debug.Log(operation + " completed");
                complete = true;
            }
            return complete;
        }


        private void InitMessaging()
        {
            // The permission result is only logged; nothing waits for it.
            FirebaseMessaging.RequestPermissionAsync().ContinueWith(task => { LogTaskCompletion(task, "RequestPermissionAsync"); });
        }


        /// <summary>
        /// Each call signs in through the default auth instance. On success it sets AuthComplete,
        /// takes the default storage instance and starts the Remote Config fetch; on cancel or
        /// fault it only logs and returns.
        /// </summary>
        void SignInAnonimously()
        {
            _auth = FirebaseAuth.DefaultInstance;

            _auth.SignInAnonymouslyAsync().ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("SignInAnonymouslyAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                    return;
                }

                Firebase.Auth.FirebaseUser newUser = task.Result;
                AuthComplete = true;
                _storage = FirebaseStorage.DefaultInstance;
                
                GetRemoteConfig();

             
                Debug.LogFormat("User signed in successfully: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);
            });
        }



        /// <summary>
        /// The link target carries an InviteId query parameter set to the player's user id, which
        /// OnDynamicLink looks up on the receiving device. The preview image comes from
        /// deeplink_img_url, so a fetched value replaces the default once it is activated.
        /// </summary>
        private DynamicLinkComponents CreateDynamicLinkComponents()
        {
            string bundleID = Application.identifier;
            Debug.LogError("create uri");
            var components = new DynamicLinkComponents(
                new System.Uri(string.Format("https://google.com?InviteId={0}", _playerProfile.UserId)),
                kDynamicLinksDomain)
                {
                    IOSParameters = new IOSParameters(bundleID)
                    {
                        AppStoreId = "APP_STORE_ID",
                        FallbackUrl = new System.Uri("https://itunes.apple.com/us/app/idAPP_STORE_ID"),
                    },
                    SocialMetaTagParameters = new SocialMetaTagParameters
                    {
                        Description = "Accept invite to solve crosswords puzzle in Wordscapes!",
                        Title = "Ready to play with your friend?",
                        ImageUrl = new Uri(GetRemoteConfigValue("deeplink_img_url").StringValue)
                    },
                    AndroidParameters = new AndroidParameters(bundleID)
                    {
                        FallbackUrl = new System.Uri(String.Format("https://play.google.com/store/apps/details?id={0}", bundleID))
                    }
                };

            return components;
        }

        /// <summary>
        /// Builds the long link locally from the components, with no network request, and logs it
        /// both escaped and raw.
        /// </summary>
        public System.Uri CreateAndDisplayLongLink()
        {
            var components = CreateDynamicLinkComponents();

            System.Uri longLink = components.LongDynamicLink;

            Debug.LogError(WWW.EscapeURL(String.Format("Long dynamic link {0}", longLink)));
            Debug.LogError(String.Format("Long dynamic link {0}", longLink));
            

            return longLink;
        }

        /// <summary>
        /// Appends inviteCode to any existing query. UriBuilder.Query includes the leading '?',
        /// which Substring(1) removes before joining. Example: the query ?x=1 has length 4, so it
        /// becomes x=1&amp;inviteCode=&lt;user id&gt;; a URI with no query gets inviteCode=&lt;user
        /// id&gt; alone.
        /// </summary>
        public System.Uri AddQueryParams(System.Uri uri)
        {
            UriBuilder builder = new UriBuilder(uri);
            var newQuery = string.Format("inviteCode={0}", _playerProfile.UserId);

            if (builder.Query != null && builder.Query.Length > 1)
                builder.Query = builder.Query.Substring(1) + "&" + newQuery;
            else
                builder.Query = newQuery;

            return builder.Uri;
        }

        /// <summary>
        /// While the domain equals the sentinel, this returns an already-faulted task and makes no
        /// service call. Otherwise the continuation logs the outcome and any warnings, then reads
        /// task.Result. That read throws for a canceled or faulted task, so the returned task fails
        /// in those cases too.
        /// </summary>
        public Task<ShortDynamicLink> CreateAndDisplayShortLinkAsync()
        {
            if (kDynamicLinksDomain == kInvalidDynamicLinksDomain) {
                Debug.Log(kDynamicLinksDomainInvalidError);
                var tcs = new TaskCompletionSource<ShortDynamicLink>();
                tcs.TrySetException(new System.Exception(kDynamicLinksDomainInvalidError));
                return tcs.Task;
            }
            return DynamicLinks.DynamicLinks.GetShortLinkAsync(CreateDynamicLinkComponents()).ContinueWith(
                task => { 
        
                    if (task.IsCanceled)
                    {
                        Debug.Log("Short link creation canceled");
                    }
                    else if (task.IsFaulted)
                    {
                        Debug.Log(String.Format("Short link creation failed {0}", task.Exception.ToString()));
                    }
                    else 
                    {
                        ShortDynamicLink link = task.Result;
                        Debug.Log(String.Format("Generated short link {0}", link.Url));
                        var warnings = new List<string>(link.Warnings);
                        if (warnings.Count > 0)
                        {
                            Debug.Log("Warnings:");
                            foreach (string warning in warnings)
                            {
                                Debug.Log("  " + warning);
                            }
                        }
                    }

                    return task.Result;
                });
        }

        // Unity method called when the app is closing
        public void OnDestroy()
        {
            // Detaches from the static SDK events, which would otherwise keep calling into this
            // destroyed object.
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            DynamicLinks.DynamicLinks.DynamicLinkReceived -= OnDynamicLink;
        }

        /// <summary>
        /// Looks up InviteId in the dictionary that ParseQueryString builds from the received URL
        /// and queues its value onto DeepLinks; all other keys are only logged.
        /// </summary>
        void OnDynamicLink(object sender, EventArgs args)
        {
            var e = args as ReceivedDynamicLinkEventArgs;

            Debug.Log(String.Format("Received dynamic link {0}", e.ReceivedDynamicLink.Url.OriginalString));

            IReadOnlyDictionary<string, string> dic = new Uri(e.ReceivedDynamicLink.Url.OriginalString).ParseQueryString();
            foreach (KeyValuePair<string, string> entry in dic)
            {
                Debug.LogError(String.Format("dic key {0} value {1}", entry.Key, entry.Value));
            }

            if (dic.ContainsKey("InviteId"))
            {
                _deepLinks.Enqueue(dic["InviteId"]);
            }
        }


        void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            _firebaseToken = token.Token;
            IsTokenRecieved = true;
            Debug.Log("Received Registration Token");
            if (FirebaseTokenRecievedEvent != null)
                FirebaseTokenRecievedEvent(this, _firebaseToken);
        }

        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {

            foreach (KeyValuePair<string, string> entry in e.Message.Data)
            {
                Debug.Log("Received a new message " + entry.Key + "   " + entry.Value);
            }

            // Only the status entry is acted on. It is deserialized from JSON and always queued. A
            // message whose MessageType starts with USER_INVITE and that was not opened from a
            // notification fires OpenNotificationPopupSignal. Any status message opened from a
            // notification fires NotificationPopupSignal. A non-invite message that was not opened
            // from a notification therefore fires neither signal.
            if (e.Message.Data.ContainsKey("status"))
            {

                ActiveGameModel result = JsonConvert.DeserializeObject<ActiveGameModel>(e.Message.Data["status"]);
                _pendingGames.Enqueue(result);
                if (result.MessageType.StartsWith("USER_INVITE") && !e.Message.NotificationOpened)
                {
                    OpenNotificationPopupSignal signal = new OpenNotificationPopupSignal();
                    signal.gameModel = result;
                    _signalBus.Fire(signal);
                }
                    if (e.Message.NotificationOpened)
                    {
                        NotificationPopupSignal signal = new NotificationPopupSignal();
                        signal.gameModel = result;
                        _signalBus.Fire(signal);
                        
                    }
            }
  

        }


        /// <summary>
        /// Downloads the two archives whose storage URLs come from the all_level_defs and
        /// game_worlds_path config keys and saves each under path with the given file name.
        /// </summary>
        void OnInitComplete()
        {
            Debug.LogError("Fetch files from storage");

            LoadFile("all_level_defs.zip", FirebaseRemoteConfig.GetValue("all_level_defs").StringValue);
            LoadFile("game_worlds_path.zip", FirebaseRemoteConfig.GetValue("game_worlds_path").StringValue);
        }

        /// <summary>
        /// Saves the object at the storage URL to path/filename and logs progress along the way.
        /// onComplete runs only on success and receives the file name, not the full path. Requires
        /// _storage, which is assigned on sign-in.
        /// </summary>
        public void LoadFile(string filename, string url, Action<string> onComplete = null)
        {
            Debug.LogError(string.Format("Fetch {0} from storage", url));

            StorageReference storageRef = _storage.GetReferenceFromUrl(url);

            string localPath = Path.Combine(path, filename);

            storageRef.GetFileAsync(localPath,
                new StorageProgress<DownloadState>(state => {
                    Debug.LogError(String.Format(
                        "Progress: {0} of {1} bytes transferred.",
                        state.BytesTransferred, state.TotalByteCount));
                }), CancellationToken.None
                ).ContinueWith(resultTask => {

                    if (!resultTask.IsFaulted && !resultTask.IsCanceled)
                    {
                        Debug.LogError("Download finished.");
                        if (onComplete != null)
                            onComplete(filename);

                    }
                    else
                    {
                        Debug.LogError(resultTask.Status);
                        
                    }
                });

        }

        /// <summary>
        /// Unlike LoadFile, this takes the default storage instance itself, so sign-in need not
        /// have finished. The stream callback reads the whole stream into bytes, and the
        /// continuation passes them to onComplete only on success.
        /// </summary>
        public void LoadAsStream(string url, Action<byte[]> onComplete = null)
        {

            Debug.Log(String.Format("request firebase url{0}", url));

            _storage = FirebaseStorage.DefaultInstance;

            StorageReference storageRef = _storage.GetReferenceFromUrl(url);
            

            byte[] bytes = null;

            storageRef.GetStreamAsync(stream =>
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    bytes = reader.ReadBytes((int)stream.Length);
                    
                }
      
            }).ContinueWith(result => {
           
                if (!result.IsCanceled && !result.IsFaulted && result.IsCompleted)
                {
                    if (onComplete != null)
                        onComplete(bytes);
                }
            });


        }

        /// <summary>
        /// A zero cache expiration makes every call fetch from the server instead of reusing cached
        /// results. Fetched values take effect only after ActivateFetched, after which
        /// FirebaseConfigRecievedEvent fires. A failed or pending fetch leaves the previous values,
        /// defaults included, in force.
        /// </summary>
        void GetRemoteConfig()
        {
            FirebaseRemoteConfig.Settings = new ConfigSettings
            {
               IsDeveloperMode = true
            };

            Debug.LogError(FirebaseRemoteConfig.GetValue("server_url").StringValue);

            Debug.LogError("FetchRemoteConfig");
            Task fetch = FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
            fetch.ContinueWith(fetchTask =>
            {
                if (fetchTask.IsCanceled)
                {
                    Debug.LogError("Fetch canceled.");
                }
                else if (fetchTask.IsFaulted)
                {
                    Debug.LogError("Fetch encountered an error.");
                }
                else if (fetchTask.IsCompleted)
                {
                    Debug.LogError("Fetch completed successfully!");
                }

                // The outcome depends on LastFetchStatus, not on the task state logged above. A
                // failure whose reason is neither Error nor Throttled logs nothing.
                var info = FirebaseRemoteConfig.Info;
                switch (info.LastFetchStatus)
                {
                    case LastFetchStatus.Success:
                        FirebaseRemoteConfig.ActivateFetched();
                        Debug.LogError(String.Format("Remote data loaded and ready (last fetch time {0}).",
                              info.FetchTime));
                        if (FirebaseConfigRecievedEvent != null) {
                            FirebaseConfigRecievedEvent();
                        }

                        break;
                    case LastFetchStatus.Failure:
                        switch (info.LastFetchFailureReason)
                        {
                            case FetchFailureReason.Error:
                                Debug.LogError("Fetch failed for unknown reason");
                                break;
                            case FetchFailureReason.Throttled:
                                Debug.LogError(String.Format("Fetch throttled until {0}", info.ThrottledEndTime));
                                break;
                        }
                        break;
                    case LastFetchStatus.Pending:
                        Debug.LogError("Latest Fetch call still pending.");
                        break;
                }
            });
        }

        protected virtual void OnFirebaseGameStateRecievedEvent(ActiveGameModel e)
        {

        }

        public class GameInviteParameters
        {
            public string InviteId;
        }
    }
}
