using System;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Explains invite links before sharing one; SendEvent carries the "don't show again" choice.
/// </summary>
public class PlayWithBuddiesPopupView : BasePopupView
{
    [SerializeField] private Button _closeButton;
    [SerializeField] private Button _sendButton;
    [SerializeField] private Toggle _dontShowAgainToggle;

    public event Action CloseEvent = () => { };
    public event Action<bool> SendEvent = dontShowAgain => { };

    private void Awake()
    {
        _closeButton.onClick.AddListener(() => CloseEvent());
        _sendButton.onClick.AddListener(() => SendEvent(_dontShowAgainToggle.isOn));
    }
}
