/*
 * One distinct empty signal type per popup view class deriving BasePopupView.
 */
using UI.View.Popups;

namespace Signals
{
    public class ShowPopup<T> where T : BasePopupView
    {
    }
}
