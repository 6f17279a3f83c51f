// Stand-in for the Appodeal Unity plugin's listener interfaces (namespace AppodealAds.Unity.Common):
// IBannerAdListener and IRewardedVideoAdListener, with the callbacks of the plugin version the game uses.
namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool isPrecache);

        void onBannerFailedToLoad();

        void onBannerShown();

        void onBannerClicked();

        void onBannerExpired();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);

        void onRewardedVideoFailedToLoad();

        void onRewardedVideoShown();

        void onRewardedVideoFinished(double amount, string name);

        void onRewardedVideoClosed(bool finished);

        void onRewardedVideoExpired();
    }
}
