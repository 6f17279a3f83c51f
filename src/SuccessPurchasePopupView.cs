using System;
using TMPro;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Thanks for a purchase: what was bought, as coins, hints, both, premium or no ads.
/// </summary>
public class SuccessPurchasePopupView : BasePopupView
{
    [SerializeField] private Button _okButton;
    [SerializeField] private Button _closeButton;
    [SerializeField] private TextMeshProUGUI _offerText1;
    [SerializeField] private TextMeshProUGUI _offerText2;
    [SerializeField] private GameObject _coinsIcon;
    [SerializeField] private GameObject _hintsIcon;

    public event Action OkClickEvent = () => { };
    public event Action CloseClickEvent = () => { };

    private void Awake()
    {
        _okButton.onClick.AddListener(() => OkClickEvent());
        _closeButton.onClick.AddListener(() => CloseClickEvent());
    }

    /// <summary>
    /// The first text holds coins, hints or a caption; the second holds the hints of a coins and
    /// hints offer.
    /// </summary>
    public void SetData(SuccesViewType type, string offerText1, string offerText2)
    {
        _offerText1.text = offerText1;
        _offerText2.text = offerText2;
        _offerText2.gameObject.SetActive(type == SuccesViewType.CoinsWithHints);
        _coinsIcon.SetActive(type == SuccesViewType.Coins || type == SuccesViewType.CoinsWithHints);
        _hintsIcon.SetActive(type == SuccesViewType.Hints || type == SuccesViewType.CoinsWithHints);
    }
}
