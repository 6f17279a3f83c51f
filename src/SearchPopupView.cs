using TMPro;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Searching for an opponent": the player's data, and the opponent's once known.
/// </summary>
public class SearchPopupView : BasePopupView
{
    [SerializeField] private Image _playerAvatar;
    [SerializeField] private Image _otherPlayerAvatar;
    [SerializeField] private TextMeshProUGUI _coinsText;
    [SerializeField] private TextMeshProUGUI _playerNameText;
    [SerializeField] private TextMeshProUGUI _playerLevelText;
    [SerializeField] private TextMeshProUGUI _otherPlayerNameText;
    [SerializeField] private TextMeshProUGUI _otherPlayerLevelText;
    [SerializeField] private GameObject _searchingPlaceholder;

    public void SetPlayerAvatar(Sprite sprite)
    {
        _playerAvatar.sprite = sprite;
    }

    public void SetOtherPlayerAvatar(Sprite sprite)
    {
        _otherPlayerAvatar.sprite = sprite;
    }

    public void SetData(string coins, string playerName, string playerLevel)
    {
        _coinsText.text = coins;
        _playerNameText.text = playerName;
        _playerLevelText.text = playerLevel;
    }

    /// <summary>
    /// With no name yet the opponent is still being searched for, and the placeholder shows.
    /// </summary>
    public void SetOtherPlayerData(string otherPlayerName, int level)
    {
        var searching = string.IsNullOrEmpty(otherPlayerName);
        _searchingPlaceholder.SetActive(searching);
        _otherPlayerNameText.text = otherPlayerName;
        _otherPlayerLevelText.text = searching ? string.Empty : level.ToString();
    }
}
