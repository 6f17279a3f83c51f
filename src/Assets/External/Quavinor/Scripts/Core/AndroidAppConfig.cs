/*
 * Holds the Android build's answers to IAppConfig. The six constructor arguments are stored as
 * given, with no null or format checks, and can't change afterwards. Platform names, store names,
 * store and rate links, the short name and the key come from fixed getters.
 */
namespace Assets.External.Quavinor.Scripts.Core
{
    public class AndroidAppConfig : IAppConfig
    {
        public AndroidAppConfig(string projectName, string bundleId, string version, string shareLink, string privacyPolicyUrl, string subscriptionUrl)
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
            get { return "android"; }
        }

        public string PlatformName
        {
            get { return "android"; }
        }

        /// <summary>
        /// This is a lower-case id. UnityStoreName below spells the same store as "GooglePlay", so
        /// each consumer must use the form it expects.
        /// </summary>
        public string StorePlatformName
        {
            get { return "googleplay"; }
        }

        public string ProjectName { get; private set; }
        public string BundleId { get; private set; }
        public string Version { get; private set; }

        public string UnityStoreName
        {
            get { return "GooglePlay"; }
        }

        public string StoreLink
        {
            get { return "https://play.google.com/store/apps/details?id=com.melteria.eavesdrop";}
        }
          
        /// <summary>
        /// Returns the same page as StoreLink, whereas the iOS config adds a review action to its
        /// rate link.
        /// </summary>
        public string RateLink
        {
            get { return "https://play.google.com/store/apps/details?id=com.melteria.eavesdrop"; }
        }
        
        public string ShareLink { get; private set; }
        public string PrivacyPolicyUrl { get; private set; }
        public string SubscriptionUrl { get; private set; }
        public string AppShortName => "chat_stories";
        public string AppFlurryId => "YOUR_FLURRY_ANDROID_API_KEY";
    }
}
