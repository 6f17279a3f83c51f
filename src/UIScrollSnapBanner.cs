using UI.View.Popups;

/// <summary>
/// Base of the daily reward, hooray, oops and definitions popups; it adds nothing to BasePopupView.
/// </summary>
public class UIScrollSnapBanner : BasePopupView
{
}
