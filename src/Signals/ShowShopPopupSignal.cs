/*
 * Carries a ScreenId in the lowercase public field named sceneId.
 */
namespace Signals
{
    public class ShowShopPopupSignal
    {
        public ScreenId sceneId;
    }
}
