/*
 * Passes on a click on OK as OkClickEvent, whose empty default handler means raising it never
 * meets a null delegate.
 */
using System;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offline notice; OK closes it.
/// </summary>
public class NoInternetConnectionPopupView : BasePopupView
{
    [SerializeField] private Button _okButton;

    public event Action OkClickEvent = () => { };

    private void Awake()
    {
        _okButton.onClick.AddListener(() => OkClickEvent());
    }
}
