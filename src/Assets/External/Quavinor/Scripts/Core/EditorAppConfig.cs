/*
 * Gives editor runs their IAppConfig values. Constructor arguments are stored unchanged. Fixed
 * getters report "editor" as platform and store, borrow the standalone Windows bundle name and the
 * Apple store identifier, and leave the short name and key empty.
 */
namespace Assets.External.Quavinor.Scripts.Core
{
    public class EditorAppConfig : IAppConfig
    {
        public EditorAppConfig(string projectName, string bundleId, string version, string shareLink, string privacyPolicyUrl, string subscriptionUrl)
        {
            ProjectName = projectName;
            BundleId = bundleId;
            Version = version;
            ShareLink = shareLink;
            PrivacyPolicyUrl = privacyPolicyUrl;
            SubscriptionUrl = subscriptionUrl;
        }

        /// <summary>
        /// Asset bundles loaded in the editor must therefore exist in the standalone Windows build
        /// variant.
        /// </summary>
        public string AssetBundlePlatformName
        {
            get { return "standalonewindows"; }
        }

        public string PlatformName
        {
            get { return "editor"; }
        }

        public string StorePlatformName
        {
            get { return "editor"; }
        }

        public string ProjectName { get; private set; }
        public string BundleId { get; private set; }
        public string Version { get; private set; }
        public string UnityStoreName
        {
            get { return "AppleAppStore"; }
        }

        public string StoreLink => "http://calvevel.com/";
        public string RateLink => "http://calvevel.com/";

        public string ShareLink { get; private set; }
        public string PrivacyPolicyUrl { get; private set; }
        public string SubscriptionUrl { get; private set; }

        /// <summary>
        /// These are empty strings rather than null, so string operations on them in editor runs do
        /// not meet a null reference.
        /// </summary>
        public string AppShortName => string.Empty;
        public string AppFlurryId => string.Empty;
    }
}
