/*
 * Forwards the header's shop and profile button taps as events from Awake. The controller pushes
 * coins, level, progress, name and avatar through setters that only write to the UI elements.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View
{
    /// <summary>
    /// The profile header bar: coins with a shop button, rank level and progress, name and avatar.
    /// </summary>
    public class ProfileView : MonoBehaviour
    {
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _profileButton;
        [SerializeField] private TextMeshProUGUI _coinsText;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private Image _progressBar;
        [SerializeField] private TextMeshProUGUI _nameText;
        [SerializeField] private Image _avatarImage;

        /// <summary>
        /// Empty default delegates let a tap be raised with no subscriber without throwing.
        /// </summary>
        public event Action ShopButtonClickEvent = () => { };
        public event Action ProfileClickEvent = () => { };

        private void Awake()
        {
            _shopButton.onClick.AddListener(() => ShopButtonClickEvent());
            _profileButton.onClick.AddListener(() => ProfileClickEvent());
        }

        public void SetCoins(string coins)
        {
            // The caller passes the coin count already formatted as text.
            _coinsText.text = coins;
        }

        public void SetLevel(int level)
        {
            _levelText.text = level.ToString();
        }

        /// <summary>
        /// Experience towards the next rank, 0 to 1.
        /// </summary>
        public void SetProgress(float progress)
        {
            // Unity clamps Image.fillAmount, so values outside 0..1 show as an empty or full bar.
            _progressBar.fillAmount = progress;
        }

        public void SetProfileName(string profileName)
        {
            _nameText.text = profileName;
        }

        public void SetAvatar(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }
    }
}
