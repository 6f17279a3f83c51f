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
    /// A handler is added on every open, so the same view can gather duplicate OkClickEvent and
    /// CloseClickEvent handlers across repeated opens.
    /// </summary>
    public void OpenPopup()
    {
        _popup = _popupManager.GetView<OopsPopupView>();
        _popup.OkClickEvent += OnCloseEvent;
        _popup.CloseClickEvent += OnCloseEvent;
        _popup.ShowPopup(true);
    }
    
    private void OnCloseEvent()
    {
        _popup.Close();
    }
}
