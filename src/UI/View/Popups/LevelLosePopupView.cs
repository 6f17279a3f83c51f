/*
 * Extends the shared end popup for duels. It adds a rematch button wired in Awake, a win/lose
 * content pair, the opponent's level and avatar, and title, description and score texts that the
 * controller fills in. As an ILevelCompleteView, its DisableRematch greys out the button.
 */
using Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Worlds;

namespace UI.View.Popups
{
    /// <summary>
    /// End of a duel, won or lost: both players' levels, avatars and the score, and a rematch
    /// button for the loser.
    /// </summary>
    public class LevelLosePopupView : LevelEndPopupView, ILevelCompleteView
    {
        [SerializeField] private Button _rematchButton;

        [SerializeField] private GameObject _winContent;
        [SerializeField] private GameObject _loseContent;
        [SerializeField] private TextMeshProUGUI _titleText;
        [SerializeField] private TextMeshProUGUI _descriptionText;
        [SerializeField] private TextMeshProUGUI _scoringText;

        [SerializeField] private TextMeshProUGUI _otherLevelText;
        [SerializeField] private Image _otherAvatarImage;

        protected override void Awake()
        {
            // Runs first, so the shared buttons are wired before the rematch button.
            base.Awake();
            // Rematch is the base helper that raises RematchEvent.
            _rematchButton.onClick.AddListener(Rematch);
        }

        public void DisableRematch()
        {
            // The button stays visible but cannot be tapped; ShowRematch removes it entirely.
            _rematchButton.interactable = false;
        }

        /// <summary>
        /// Duels give no chapter gift.
        /// </summary>
        public void OpenGift(ChapterReward reward, string amountText)
        {
        }

        public void SetContent(bool winner)
        {
            // Exactly one of the two content objects is active for either value.
            _winContent.SetActive(winner);
            _loseContent.SetActive(!winner);
        }

        public void SetPlayerLevelText(int playerLevel, int otherPlayerLevel)
        {
            // _levelText is inherited from the base popup and also written by AnimateChangeExp.
            _levelText.text = playerLevel.ToString();
            _otherLevelText.text = otherPlayerLevel.ToString();
        }

        public void SetScoringText(string text)
        {
            _scoringText.text = text;
        }

        public void SetTitleText(string text)
        {
            _titleText.text = text;
        }

        public void SetDescriptionText(string text)
        {
            _descriptionText.text = text;
        }

        public void SetOtherPlayerAvatar(Sprite sprite)
        {
            _otherAvatarImage.sprite = sprite;
        }

        public void ShowRematch(bool state)
        {
            _rematchButton.gameObject.SetActive(state);
        }
    }
}
