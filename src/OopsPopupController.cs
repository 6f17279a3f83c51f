using System;
using JetBrains.Annotations;
using Signals;
using UI.Managers;
using Zenject;

public class OopsPopupController : IInitializable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private PopupManager _popupManager;
    
    private OopsPopupView _popup;
    
    public void Initialize()
    {
        _signalBus.Subscribe<OopsPopupSignal>(OpenPopup);
    }
    /// <summary>
    /// The same view comes back while it is on top, so its handlers are removed before they are
    /// added again, keeping one of each across repeated opens.
    /// </summary>
    public void OpenPopup()
    {
        _popup = _popupManager.GetView<OopsPopupView>();
        _popup.OkClickEvent -= OnCloseEvent;
        _popup.CloseClickEvent -= OnCloseEvent;
        _popup.OkClickEvent += OnCloseEvent;
        _popup.CloseClickEvent += OnCloseEvent;
        _popup.ShowPopup(true);
    }
    
    private void OnCloseEvent()
    {
        _popup.Close();
    }
}
