using System;
using Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Worlds;

namespace UI.View.Popups
{
    /// <summary>
    /// End of a duel, won or lost: both players' levels, avatars and the score, and a rematch
    /// button for the loser. EnabledEvent is raised when the popup is shown.
    /// </summary>
    public class LevelLosePopupView : BasePopupView, ILevelCompleteView
    {
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _dictionaryButton;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _rematchButton;
        [SerializeField] private Button _backButton;

        [SerializeField] private GameObject _winContent;
        [SerializeField] private GameObject _loseContent;
        [SerializeField] private TextMeshProUGUI _titleText;
        [SerializeField] private TextMeshProUGUI _descriptionText;
        [SerializeField] private TextMeshProUGUI _scoringText;

        [SerializeField] private Image _expBar;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private TextMeshProUGUI _otherLevelText;
        [SerializeField] private GameObject _levelUp;
        [SerializeField] private TextMeshProUGUI _expRewardText;
        [SerializeField] private TextMeshProUGUI _coinsText;
        [SerializeField] private TextMeshProUGUI _bonusWordsText;
        [SerializeField] private Image _avatarImage;
        [SerializeField] private Image _otherAvatarImage;

        public event Action NextLevelEvent = () => { };
        public event Action ShowDictionaryEvent = () => { };
        public event Action OpenShopEvent = () => { };
        public event Action RematchEvent = () => { };
        public event Action EnabledEvent = () => { };
        public event Action BackPressedEvent = () => { };

        private void Awake()
        {
            _nextButton.onClick.AddListener(() => NextLevelEvent());
            _dictionaryButton.onClick.AddListener(() => ShowDictionaryEvent());
            _shopButton.onClick.AddListener(() => OpenShopEvent());
            _rematchButton.onClick.AddListener(() => RematchEvent());
            _backButton.onClick.AddListener(OnBackPressed);
        }

        /// <summary>
        /// The back key does what the back button does.
        /// </summary>
        public override void ShowPopup(bool state = true)
        {
            OnEscape = OnBackPressed;
            base.ShowPopup(state);
            if (state)
            {
                EnabledEvent();
            }
        }

        public void DisableRematch()
        {
            _rematchButton.interactable = false;
        }

        /// <summary>
        /// Duels give no chapter gift.
        /// </summary>
        public void OpenGift(ChapterReward reward, string s)
        {
        }

        public void SetContent(bool winner)
        {
            _winContent.SetActive(winner);
            _loseContent.SetActive(!winner);
        }

        public void SetPlayerLevelText(int playerLevel, int otherPlayerLevel)
        {
            _levelText.text = playerLevel.ToString();
            _otherLevelText.text = otherPlayerLevel.ToString();
        }

        public void SetScoringText(string text)
        {
            _scoringText.text = text;
        }

        public void SetExp(float progress)
        {
            _expBar.fillAmount = progress;
        }

        public void SetRewardsText(int exp, int coins, int bonusWords)
        {
            _expRewardText.text = exp.ToString();
            _coinsText.text = coins.ToString();
            _bonusWordsText.text = bonusWords.ToString();
        }

        public void SetTitleText(string text)
        {
            _titleText.text = text;
        }

        public void SetDescriptionText(string text)
        {
            _descriptionText.text = text;
        }

        public void SetPlayerAvatar(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }

        public void SetOtherPlayerAvatar(Sprite sprite)
        {
            _otherAvatarImage.sprite = sprite;
        }

        public void ShowRematch(bool state)
        {
            _rematchButton.gameObject.SetActive(state);
        }

        public void AnimateChangeExp(bool levelUp, int newLevel, float progress)
        {
            _levelUp.SetActive(levelUp);
            _levelText.text = newLevel.ToString();
            _expBar.fillAmount = progress;
        }

        private void OnBackPressed()
        {
            BackPressedEvent();
        }
    }
}
