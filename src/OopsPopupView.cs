/*
 * Popup view that forwards button clicks from its serialized buttons to public events, so
 * listeners subscribe to events instead of to the buttons.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OopsPopupView : UIScrollSnapBanner
{
    [SerializeField]
    private TextMeshProUGUI _titleText;
    [SerializeField]
    private TextMeshProUGUI _descriptionText;
    [SerializeField]
    private TextMeshProUGUI _secondDescriptionText;
    [SerializeField]
    private TextMeshProUGUI _buttonText;
    [SerializeField]
    private Button _okButton;
    [SerializeField]
    private Button _closeButton;



    /// <summary>
    /// Starting with an empty handler keeps the event non-null for subscribers.
    /// </summary>
    public event Action OkClickEvent = () => { };
    public event Action CloseClickEvent = () => { };

    /// <summary>
    /// Both buttons must be assigned in the inspector, or AddListener fails in Awake.
    /// </summary>
    private void Awake()
    {
        _okButton.onClick.AddListener( OnOkClick );
        _closeButton.onClick.AddListener( OnOkClick );
    }

    private void OnOkClick()
    {
        OkClickEvent?.Invoke();
    }

    private void OnCloseClick()
    {
        CloseClickEvent?.Invoke();

    }
}
