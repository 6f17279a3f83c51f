/*
 * Shows a congratulation popup with OK and close buttons, each forwarding its click as an event.
 * SetWorldData puts the given text into the second description label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HoorayPopupView : UIScrollSnapBanner
{
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _descriptionText;
    [SerializeField] private TextMeshProUGUI _secondDescriptionText;
    [SerializeField] private TextMeshProUGUI _buttonText;
    [SerializeField] private Button _okButton;
    [SerializeField] private Button _closeButton;

    /// <summary>
    /// Starting with an empty handler means clicking with no subscribers does nothing.
    /// </summary>
    public event System.Action OkClickEvent = () => { };
    public event System.Action CloseClickEvent = () => { };

    private void Awake()
    {
        _okButton.onClick.AddListener(OnOkClick);
        _closeButton.onClick.AddListener(OnCloseClick);
    }

    public void SetWorldData(string text)
    {
        _secondDescriptionText.text = text;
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
