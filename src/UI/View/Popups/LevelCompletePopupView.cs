using Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Worlds;

namespace UI.View.Popups
{
    /// <summary>
    /// End of a single-player or tutorial level: experience, rewards, chapter progress and the
    /// chapter gift.
    /// </summary>
    public class LevelCompletePopupView : LevelEndPopupView, ILevelCompleteView
    {
        [SerializeField] private GameObject _nextLevelLabel;
        [SerializeField] private GameObject _mainScreenLabel;

        [SerializeField] private TextMeshProUGUI _completedLevelText;

        [SerializeField] private GameObject _rewardProgress;
        [SerializeField] private Image _rewardProgressBar;
        [SerializeField] private TextMeshProUGUI _rewardProgressText;

        [SerializeField] private GameObject _gift;
        [SerializeField] private TextMeshProUGUI _giftAmountText;
        [SerializeField] private GameObject _hint1Gift;
        [SerializeField] private GameObject _hint2Gift;
        [SerializeField] private GameObject _hint3Gift;
        [SerializeField] private GameObject _coinsGift;

        /// <summary>
        /// A single-player level has no rematch.
        /// </summary>
        public void DisableRematch()
        {
        }

        public void OpenGift(ChapterReward reward, string amountText)
        {
            _giftAmountText.text = amountText;
            _hint1Gift.SetActive(reward == ChapterReward.Hint_1);
            _hint2Gift.SetActive(reward == ChapterReward.Hint_2);
            _hint3Gift.SetActive(reward == ChapterReward.Hint_3);
            _coinsGift.SetActive(reward == ChapterReward.Coins);
            _gift.SetActive(true);
        }

        public void SetPlayerLevelText(int level)
        {
            _levelText.text = level.ToString();
        }

        public void SetLevelCompletedCogratulations(int level)
        {
            _completedLevelText.text = level.ToString();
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
    }
}
