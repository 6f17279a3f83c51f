/*
 * Supplies IAppConfig values for iOS builds. The six constructor arguments are stored as given and
 * can't change afterwards. Getters return "ios" for the bundle, platform and store names,
 * "AppleAppStore" for the store library name, and app-scheme links.
 */
namespace Assets.External.Quavinor.Scripts.Core
{
    public class IosAppConfig : IAppConfig
    {
        public IosAppConfig(string projectName, string bundleId, string version, string shareLink, string privacyPolicyUrl, string subscriptionUrl)
        {
            ProjectName = projectName;
            BundleId = bundleId;
            Version = version;
            ShareLink = shareLink;
            PrivacyPolicyUrl = privacyPolicyUrl;
            SubscriptionUrl = subscriptionUrl;
        }

        public string AssetBundlePlatformName
        {
            get { return "ios"; }
        }

        public string PlatformName
        {
            get { return "ios"; }
        }

        public string StorePlatformName
        {
            get { return "ios"; }
        }

        public string ProjectName { get; private set; }
        public string BundleId { get; private set; }
        public string Version { get; private set; }
        public string UnityStoreName
        {
            get { return "AppleAppStore"; }
        }

        /// <summary>
        /// The itms-apps scheme opens the App Store app directly instead of a browser.
        /// </summary>
        public string StoreLink
        {
            get { return "itms-apps://itunes.apple.com/app/id1234960306"; }
        }

        public string RateLink
        {
            // Points to the same listing as StoreLink, plus action=write-review, which opens that
            // listing's review form.
            get { return "itms-apps://itunes.apple.com/app/id1234960306?action=write-review&mt=8";}
        }

        public string ShareLink { get; private set; }
        public string PrivacyPolicyUrl { get; private set; }
        public string SubscriptionUrl { get; private set; }
        /// <summary>
        /// Same value as the Android config; the editor config returns an empty string.
        /// </summary>
        public string AppShortName => "chat_stories";
        public string AppFlurryId => "YOUR_FLURRY_IOS_API_KEY";
    }
}
