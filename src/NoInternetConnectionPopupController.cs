/*
 * Opens the no-internet popup each time NoInternetConnectionSignal fires, keeping the view in a
 * field so the OK button's handler can close it.
 */
using Crossword;
using Signals;
using UI.Managers;
using Zenject;

public class NoInternetConnectionPopupController : IInitializable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private PopupManager _popupManager;

    private NoInternetConnectionPopupView _popup;

    public void Initialize()
    {
        _signalBus.Subscribe<NoInternetConnectionSignal>(OpenPopup);
    }

    public void OpenPopup()
    {
        _popup = _popupManager.GetView<NoInternetConnectionPopupView>();
        _popup.OkClickEvent += OnCloseEvent;
        _popup.ShowPopup(true);
    }

    private void OnCloseEvent()
    {
        _popup.Close();
    }
}
