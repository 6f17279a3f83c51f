/*
 * Read-only contract for app-wide identity and link settings: platform and store names, project
 * and bundle identifiers, version, and store, rating, sharing, privacy policy and subscription
 * URLs.
 */
namespace Assets.External.Quavinor.Scripts.Core
{
    public interface IAppConfig
    {
        string AssetBundlePlatformName { get; }
        string PlatformName { get; }
        string StorePlatformName { get; }
        string ProjectName { get; }
        string BundleId { get; }
        string Version { get; }
        string UnityStoreName { get; }
        string StoreLink { get; }
        string RateLink { get; }
        string ShareLink { get; }
        string PrivacyPolicyUrl { get; }
        string SubscriptionUrl { get; }
        string AppShortName { get; }
        string AppFlurryId { get; }
    }
}
