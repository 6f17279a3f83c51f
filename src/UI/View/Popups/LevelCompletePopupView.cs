using System;
using Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Worlds;

namespace UI.View.Popups
{
    /// <summary>
    /// End of a single-player or tutorial level: experience, rewards, chapter progress and the
    /// chapter gift. EnabledEvent is raised when the popup is shown, after the controller has
    /// attached its handlers.
    /// </summary>
    public class LevelCompletePopupView : BasePopupView, ILevelCompleteView
    {
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _dictionaryButton;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _backButton;
        [SerializeField] private GameObject _nextLevelLabel;
        [SerializeField] private GameObject _mainScreenLabel;

        [SerializeField] private Image _expBar;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private GameObject _levelUp;
        [SerializeField] private TextMeshProUGUI _expRewardText;
        [SerializeField] private TextMeshProUGUI _coinsText;
        [SerializeField] private TextMeshProUGUI _bonusWordsText;
        [SerializeField] private TextMeshProUGUI _completedLevelText;
        [SerializeField] private Image _avatarImage;

        [SerializeField] private GameObject _rewardProgress;
        [SerializeField] private Image _rewardProgressBar;
        [SerializeField] private TextMeshProUGUI _rewardProgressText;

        [SerializeField] private GameObject _gift;
        [SerializeField] private TextMeshProUGUI _giftAmountText;
        [SerializeField] private GameObject _hint1Gift;
        [SerializeField] private GameObject _hint2Gift;
        [SerializeField] private GameObject _hint3Gift;
        [SerializeField] private GameObject _coinsGift;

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

        /// <summary>
        /// A single-player level has no rematch.
        /// </summary>
        public void DisableRematch()
        {
        }

        public void OpenGift(ChapterReward reward, string s)
        {
            _giftAmountText.text = s;
            _hint1Gift.SetActive(reward == ChapterReward.Hint_1);
            _hint2Gift.SetActive(reward == ChapterReward.Hint_2);
            _hint3Gift.SetActive(reward == ChapterReward.Hint_3);
            _coinsGift.SetActive(reward == ChapterReward.Coins);
            _gift.SetActive(true);
        }

        public void SetExp(float progress)
        {
            _expBar.fillAmount = progress;
        }

        public void SetPlayerLevelText(int level)
        {
            _levelText.text = level.ToString();
        }

        public void SetRewardsText(int exp, int coins, int bonusWords)
        {
            _expRewardText.text = exp.ToString();
            _coinsText.text = coins.ToString();
            _bonusWordsText.text = bonusWords.ToString();
        }

        public void SetLevelCompletedCogratulations(int level)
        {
            _completedLevelText.text = level.ToString();
        }

        public void SetPlayerAvatar(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }

        /// <summary>
        /// Position of the level in its chapter, e.g. 3 of 5.
        /// </summary>
        public void SetRewardProgress(int current, int max)
        {
            _rewardProgressText.text = $"{current}/{max}";
            _rewardProgressBar.fillAmount = (float) current / max;
        }

        public void ShowRewardProgress(bool state)
        {
            _rewardProgress.SetActive(state);
        }

        /// <summary>
        /// The next button leads to the main screen instead of the next level.
        /// </summary>
        public void SetNextLevelLabel()
        {
            _nextLevelLabel.SetActive(false);
            _mainScreenLabel.SetActive(true);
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
