/*
 * Carries a SuccesViewType and two texts, matching SuccessPurchasePopupView.SetData's parameters.
 */
namespace Signals
{
    public class SuccessPurchasePopupSignal
    {
        public SuccesViewType Type;
        public string OfferText1;
        public string OfferText2;
    }
}
