/*
 * Shows the purchase-success popup with the result type and offer texts carried by the signal;
 * both the OK and close buttons close that popup.
 */
using JetBrains.Annotations;
using Signals;
using UI.Managers;
using Zenject;

public class SuccessPurchasePopupController : IInitializable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private PopupManager _popupManager;
    
    private SuccessPurchasePopupView _popup;

    public void Initialize()
    {
        _signalBus.Subscribe<SuccessPurchasePopupSignal>(OpenPopup);
    }
    public void OpenPopup(SuccessPurchasePopupSignal popupSignal)
    {
        _popup = _popupManager.GetView<SuccessPurchasePopupView>();
        _popup.SetData(popupSignal.Type, popupSignal.OfferText1, popupSignal.OfferText2);
        _popup.OkClickEvent += OnCloseEvent;
        _popup.CloseClickEvent += OnCloseEvent;
        _popup.ShowPopup(true);
    }

    private void OnCloseEvent()
    {
        _popup.Close();
    }
}
